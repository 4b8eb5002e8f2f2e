using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.DeviceStatePinger
{
    /// <summary>
    /// Pings the devices of the configuration client's device tree and sets their state (registered as
    /// "DeviceTreeDeviceStatePinger").
    /// </summary>
    public interface IDeviceStatePinger
    {
        /// <summary>Pings the device again, e.g. after its credentials changed.</summary>
        void PingDevice(DeviceData deviceData);
    }

    /// <summary>A device to ping.</summary>
    public partial class DeviceData
    {
        public DeviceData(IPingable device)
        {
            Device = device;
        }

        public IPingable Device { get; }
    }
}
