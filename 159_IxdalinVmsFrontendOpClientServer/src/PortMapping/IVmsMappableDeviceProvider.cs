using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    /// <summary>
    /// Gives the network devices of a server that are reached through mapped ports.
    /// </summary>
    public interface IVmsMappableDeviceProvider
    {
        IEnumerable<DeviceInformation> GetMappableNetworkDevices();
    }
}
