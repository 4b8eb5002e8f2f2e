namespace Ixdalin.Vms.Shared.VideoApi.Support
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi.Device;

    /// <summary>
    /// Makes the Video API's connection data of a device: its network address and credentials (a speaker is reached
    /// as the network device it is).
    /// </summary>
    public class ConnectionDataFactory
    {
        public ConnectingData Create(ISpeaker speaker)
        {
            INetworkDevice device = (INetworkDevice)speaker;
            return new ConnectingData(device.NetworkAddress, string.Empty, device.Credentials, null);
        }
    }
}
