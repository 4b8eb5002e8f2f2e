namespace Ixdalin.Vms.Shared.VideoApi.Support
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.DeviceApi.DeviceData;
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

        /// <summary>
        /// A camera is reached at its own address, with its protocol, credentials, device type and streaming protocol,
        /// through the device layer its prog id names.
        /// </summary>
        public ConnectingData Create(ICameraDeviceData camera, string progId, ISpecificCameraUrl specificCameraUrl)
        {
            return new ConnectingData(camera.NetworkAddress, camera.Protocol, camera.Credentials, camera.DeviceType, progId, camera.StreamingProtocol);
        }
    }
}
