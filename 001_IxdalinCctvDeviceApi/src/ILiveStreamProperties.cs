namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A camera with a configured live stream.
    /// </summary>
    public interface ILiveStreamProperties
    {
        /// <summary>Gets the number of the configured live stream.</summary>
        int LiveStreamNumber { get; }
    }
}
