namespace Ixdalin.Cctv.DeviceApi.Config
{
    /// <summary>
    /// A network device in the configuration.
    /// </summary>
    public interface IConfigurableNetworkDevice
    {
    }
}
