namespace Ixdalin.Cctv.DeviceApi.Config
{
    /// <summary>
    /// A network device in the configuration.
    /// </summary>
    public interface IConfigurableNetworkDevice
    {
        /// <summary>The device's address and credentials, as the scan wizard (045) writes them.</summary>
        string NetworkAddress { get; set; }

        System.Net.NetworkCredential Credentials { get; set; }
    }
}
