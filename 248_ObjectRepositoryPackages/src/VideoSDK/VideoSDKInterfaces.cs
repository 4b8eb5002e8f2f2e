using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.VideoSDK
{
    /// <summary>
    /// A device the video SDK connects to: the connection string, the SDK proxy (ProgId) and the protocols to connect with.
    /// </summary>
    public interface VideoSDKConnectable : Ixdalin.Cctv.DeviceApi.INetworkDevice
    {
        string ConnectionString { get; }

        string ProgId { get; set; }

        string Protocol { get; }

        StreamingProtocol StreamingProtocol { get; }
    }

    /// <summary>
    /// A device reached through the video SDK (the idle pinger connects to it by protocol, address and password).
    /// </summary>
    public interface ISDKDevice : Ixdalin.Cctv.DeviceApi.INetworkDevice
    {
        string Protocol { get; }

        string Password { get; }
    }

    /// <summary>
    /// A camera reached through the video SDK: its video input on the parent device.
    /// </summary>
    public interface VideoSDKCameraDataObject
    {
        int VideoInputNumber { get; }

        VideoSDKConnectable ParentDevice { get; }

        AudioDeviceDataObject AudioDevice { get; }

        string DisplayName { get; }
    }

    /// <summary>
    /// The dome (PTZ) settings of a camera reached through the video SDK.
    /// </summary>
    public interface VideoSDKDomeCamera
    {
        bool IsDomeCamera { get; }

        int DomePort { get; }

        string DomeProtocol { get; }

        int DomeAddress { get; }

        int DomeLeaseTime { get; }

        ValueCollection<AuxCommandDataObject> AuxCommands { get; }

        int MaxAuxCommands { get; set; }

        ValueCollection<PredefinedPositionDataObject> PredefinedPositions { get; }

        int MaxPredefinedPositions { get; set; }
    }
}
