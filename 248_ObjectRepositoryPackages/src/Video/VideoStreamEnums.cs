namespace ObjectRepository.Packages.Video
{
    /// <summary>
    /// The compression of a video stream.
    /// </summary>
    public enum VideoCodecType
    {
        None = 0,
        eUndefined,
        Mpeg2,
        Mpeg4,
        H264,
        H265,
        MJpeg,
        Htm,
    }

    /// <summary>
    /// The video operation modes of an encoder; stored as an int.
    /// </summary>
    public enum VideoOperationModeOptions
    {
        VOMO_UNKNOWN = 0,
    }
}

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// The group-of-pictures structure of an H.264 stream.
    /// </summary>
    public enum VcsAvcGopStructure
    {
        None = 0,
        Unknown,
        IpDefault,
    }

    /// <summary>
    /// The codec options (CABAC, deblocking, GOP structure) stored for each codec profile (VideoStreamCodecSettings of
    /// the VCS package); callers only pass it on.
    /// </summary>
    public interface IVideoStreamCodecSettings
    {
    }
}
