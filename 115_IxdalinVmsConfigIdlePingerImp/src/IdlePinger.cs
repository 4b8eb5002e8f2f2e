/*
 * Keeps the devices' connection and authentication state current by polling through the ping
 * provider. StartPing starts the provider, runs one pass on the caller's thread, then starts the
 * timer. The timer's Elapsed event runs later passes, on thread-pool threads, since the timer has
 * no synchronizing object. StopPing undoes these steps in reverse order.
 */
using System.Timers;
using ObjectRepository;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.IdlePinger.Imp
{
    /// <summary>
    /// Pings the listed devices through the ping provider while started, at once and then every interval; a device
    /// whose connection or authentication state changed takes the new state and is reported (the device tree page
    /// redraws its node).
    /// </summary>
    internal class IdlePinger : IIdlePinger
    {
        private readonly ISDKDeviceEnumerable devices;
        private readonly ISDKDeviceAsyncPingProvider pingProvider;
        private readonly Timer timer;

        public event DeviceConnectionChangeDelegate OnDeviceConnectionChanged;

        public IdlePinger(ISDKDeviceEnumerable devices, ISDKDeviceAsyncPingProvider pingProvider, int pingIntervalMs)
        {
            this.devices = devices;
            this.pingProvider = pingProvider;
            // The interval is in milliseconds. AutoReset stays at its default of true, so a pass
            // repeats each interval until StopPing.
            timer = new Timer(pingIntervalMs);
            timer.Elapsed += (sender, e) => PingDevices();
        }

        public void StartPing()
        {
            pingProvider.StartAsyncPing();
            PingDevices();
            timer.Start();
        }

        public void StopPing()
        {
            timer.Stop();
            pingProvider.StopAsyncPing();
        }

        private void PingDevices()
        {
            foreach (var device in devices)
            {
                State state;
                AuthenticationState authState;
                pingProvider.PingDevice(device, out state, out authState);

                var pingable = device as IPingable;
                var protectedDevice = device as IProtectedDevice;
                // Devices that are not IPingable are skipped. A device is also skipped when its
                // state is unchanged and it is either unprotected or its authentication state is
                // unchanged. For example, a protected device with the same State but a new
                // CanAuthenticate value is updated and reported.
                if (pingable == null || (pingable.State == state && (protectedDevice == null || protectedDevice.CanAuthenticate == authState)))
                {
                    continue;
                }
                pingable.State = state;
                if (protectedDevice != null)
                {
                    protectedDevice.CanAuthenticate = authState;
                }
                // The event is copied to a local, so an unsubscribe between the null check and the
                // call cannot leave a null delegate. Listeners get null when the device is not a
                // DataObject.
                var handler = OnDeviceConnectionChanged;
                if (handler != null) handler(device as DataObject);
            }
        }
    }
}
