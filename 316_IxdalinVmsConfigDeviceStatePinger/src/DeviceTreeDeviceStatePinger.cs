using Ixdalin.Vms.Config.IdlePinger;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Config.DeviceStatePinger
{
    /// <summary>
    /// The device tree's device state pinger: pings a device through the ping provider and gives it the connection
    /// and authentication state that came back.
    /// </summary>
    public class DeviceTreeDeviceStatePinger : IDeviceStatePinger
    {
        private readonly ISDKDeviceAsyncPingProvider pingProvider;

        public DeviceTreeDeviceStatePinger(ISDKDeviceAsyncPingProvider pingProvider)
        {
            this.pingProvider = pingProvider;
        }

        public void PingDevice(DeviceData deviceData)
        {
            State state;
            AuthenticationState authState;
            pingProvider.PingDevice((ISDKDevice)deviceData.Device, out state, out authState);
            deviceData.Device.State = state;
            var protectedDevice = deviceData.Device as IProtectedDevice;
            if (protectedDevice != null)
            {
                protectedDevice.CanAuthenticate = authState;
            }
        }
    }
}
