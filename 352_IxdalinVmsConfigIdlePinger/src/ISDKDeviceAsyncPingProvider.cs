using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Config.IdlePinger
{
    /// <summary>
    /// Pings devices in the background while started and reports the last state it found for a device at once.
    /// </summary>
    public interface ISDKDeviceAsyncPingProvider
    {
        void PingDevice(ISDKDevice sdkDevice, out State connectionState, out AuthenticationState authState);

        void StartAsyncPing();

        void StopAsyncPing();
    }
}
