using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Video;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// A device whose reachability is checked by pinging it.
    /// </summary>
    public interface IPingable
    {
        State State { get; set; }
    }

    /// <summary>
    /// A device that is accessed with a user name and password.
    /// </summary>
    public interface IProtectedDevice
    {
        string UserName { get; set; }

        string Password { get; set; }

        AuthenticationState CanAuthenticate { get; set; }
    }

    /// <summary>
    /// A device that can be assigned.
    /// </summary>
    public interface IAssignable
    {
        AssignmentState AssignmentState { get; set; }
    }

    /// <summary>
    /// A device a keyboard can be connected to.
    /// </summary>
    public interface IKeyboardAssignable
    {
        bool HasKeyboard { get; }
    }

    /// <summary>
    /// An encoder or decoder with its relay outputs and alarm inputs.
    /// </summary>
    public interface ICodec
    {
        ValueCollection<RelayDataObject> Relays { get; }

        ValueCollection<InputDataObject> Inputs { get; }
    }

    /// <summary>
    /// A monitor that is addressed by logical numbers.
    /// </summary>
    public interface IAnalogMonitor
    {
        bool HasNumber(int logicalNumber);
    }

    /// <summary>
    /// The settings of one video stream of a camera.
    /// </summary>
    public interface IVideoStream
    {
        VideoCodecType CodecType { get; }

        VcsVideoCodecProfileNew Profile { get; }

        uint Coder { get; }

        int Height { get; }

        int Width { get; }

        int ActualHeight { get; }

        int ActualWidth { get; }

        int Skip { get; }

        bool IsSingleDefinition { get; }

        bool IsCopy { get; }

        bool IsRoi { get; }

        bool IsCropped { get; }

        bool Flag { get; }

        VideoOperationModeOptions VideoOperationMode { get; }

        VideoOperationModeOptions SupportedVideoOperationModeOptions { get; }

        HdResolution Resolution();
    }
}

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// A camera that can be moved (dome), with its stored aux commands and predefined positions.
    /// </summary>
    public interface IDomeCamera
    {
        string DomeProtocol { get; }

        int DomeAddress { get; }

        ValueCollection<AuxCommandDataObject> AuxCommands { get; }

        int MaxAuxCommands { get; set; }

        ValueCollection<PredefinedPositionDataObject> PredefinedPositions { get; }

        int MaxPredefinedPositions { get; set; }
    }

    /// <summary>
    /// A camera of a DVR; it offers no aux commands.
    /// </summary>
    public interface IDvrCamera
    {
    }

    /// <summary>
    /// A camera whose live audio and reference image may be unsupported.
    /// </summary>
    public interface IRestrictedLiveCamera
    {
        bool SupportsLiveAudioReferenceImage { get; }
    }
}
