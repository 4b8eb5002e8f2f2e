namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// The map configuration.
    /// </summary>
    public interface IMapConfiguration
    {
    }
}
