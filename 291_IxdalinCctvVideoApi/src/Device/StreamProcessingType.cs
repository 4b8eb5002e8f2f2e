namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>
    /// What a device does with video streams.
    /// </summary>
    public enum StreamProcessingType
    {
        Undefined = 0,
        Default,
        Encoding,
        Decoding,
        EncodingAndDecoding,
        Transition,
        Playback,
        Stream,
        WebPage,
        Internal,
    }
}
