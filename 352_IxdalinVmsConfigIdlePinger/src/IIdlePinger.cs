using ObjectRepository;

namespace Ixdalin.Vms.Config.IdlePinger
{
    /// <summary>
    /// Reports a device whose connection state changed (the device tree page redraws its node).
    /// </summary>
    public delegate void DeviceConnectionChangeDelegate(DataObject changed);

    /// <summary>
    /// Pings the configured devices while the configuration client is idle and reports connection changes.
    /// </summary>
    public interface IIdlePinger
    {
        event DeviceConnectionChangeDelegate OnDeviceConnectionChanged;

        void StartPing();

        void StopPing();
    }
}
