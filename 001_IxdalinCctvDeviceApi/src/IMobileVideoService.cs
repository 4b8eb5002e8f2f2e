namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A mobile video service (transcoding service for mobile and web clients) of the configuration.
    /// </summary>
    public interface IMobileVideoService
    {
    }
}
