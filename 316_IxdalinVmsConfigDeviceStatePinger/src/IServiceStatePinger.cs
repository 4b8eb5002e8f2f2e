namespace Ixdalin.Vms.Config.DeviceStatePinger
{
    /// <summary>
    /// Pings the services of the configuration client's device tree (registered as "DeviceTreeServiceStatePinger").
    /// </summary>
    public interface IServiceStatePinger
    {
    }

    /// <summary>The device tree's service state pinger, which the device tree page takes.</summary>
    public class DeviceTreeServiceStatePinger : IServiceStatePinger
    {
    }
}
