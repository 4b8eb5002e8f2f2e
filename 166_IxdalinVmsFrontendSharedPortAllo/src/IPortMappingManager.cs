using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    /// <summary>
    /// Keeps the configuration's NAT port mappings in step with the devices (resolved by IoC as "PortMappingManager").
    /// </summary>
    public interface IPortMappingManager
    {
        /// <summary>The number of devices that need port mappings.</summary>
        int DeviceCount { get; }

        /// <summary>The devices the last update found no free public port for.</summary>
        IList<DeviceInformation> UnmappedDevices { get; }

        void UpdatePortMappings();
    }
}
