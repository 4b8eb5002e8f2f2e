namespace Ixdalin.Cctv.VideoApi.Streaming
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi.Device;

    /// <summary>A component that streams live.</summary>
    public interface ILiveStreamSkilled
    {
    }

    /// <summary>A component that streams video (a video input).</summary>
    public interface IVideoStreamSkilled
    {
    }

    /// <summary>A component that streams audio (a microphone).</summary>
    public interface IAudioStreamSkilled
    {
    }

    /// <summary>A component that takes an audio stream (a speaker).</summary>
    public interface IAudioStreamReceiver
    {
    }

    /// <summary>How a stream is to be delivered (encoder, protocol, profile).</summary>
    public interface IStreamStyle
    {
    }

    /// <summary>The style of a stream that has only one way to be delivered.</summary>
    public sealed class NullStreamStyle : IStreamStyle
    {
        public static readonly NullStreamStyle Instance = new NullStreamStyle();

        private NullStreamStyle()
        {
        }
    }

    /// <summary>The settings a stream style is made from.</summary>
    public interface IStreamStyleData
    {
    }

    /// <summary>The encoder stream a stream is taken from (084 names them One/Two, 120 Primary/Secondary/TertiaryStream).</summary>
    public enum EncoderNumber
    {
        One = 1,
        Two = 2,
        PrimaryStream = One,
        SecondaryStream = Two,
        TertiaryStream = 3,
    }

    public interface IStreamStyleDataFactory
    {
        IStreamStyleData DoMakeLiveStreamStyleData(EncoderNumber encoderNumber, StreamingProtocol streamingProtocol);

        IStreamStyleData DoMakeOnvifLiveStreamStyleData(string profile);

        IStreamStyleData DoMakeOnvifStreamStyleData(bool isMulticast, string profile, StreamingProtocol streamingProtocol);

        IStreamStyleData DoMakePlaybackStreamStyleData(EncoderNumber encoderNumber);
    }

    public interface IStreamStyleFactory
    {
        IStreamStyle DoMakeLiveStreamStyle(ConnectingData connectingData, IStreamStyleData streamStyleData);

        IStreamStyle DoMakeOnvifLiveStreamStyle(IStreamStyleData streamStyleData);

        IStreamStyle DoMakePlaybackStreamStyle(IStreamStyleData streamStyleData);
    }

    /// <summary>Opens the live streams of a device's components.</summary>
    public interface ILiveStreamAccessor
    {
        /// <summary>The stream of the component in that style, shared with others who asked for the same.</summary>
        object GetStream(ILiveStreamSkilled component, IStreamStyle streamStyle);

        /// <summary>A stream of its own of the component in that style.</summary>
        object CreateStream(ILiveStreamSkilled component, IStreamStyle streamStyle);
    }
}
