namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// The configuration of a video analytics connector, handed to the program an operator starts for it.
    /// </summary>
    public interface IVideoAnalyticsConfiguration
    {
    }
}
