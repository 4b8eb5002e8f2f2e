namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixdalin.Vms.Frontend.Shared.PortAllocation;
    using ObjectRepository;
    using ObjectRepository.Packages.Devices;
    using ObjectRepository.Packages.Network;

    /// <summary>
    /// The devices of one server's configuration that are reached through port mappings (each routed-access port
    /// of each mappable device), and the mapping entries made for them, added to that configuration.
    /// </summary>
    public class VmsPortMapper : IVmsPortMapper, IVmsMappableDeviceProvider
    {
        private readonly IObjectBroker objectBroker;

        public VmsPortMapper(IObjectBroker objectBroker)
        {
            this.objectBroker = objectBroker;
        }

        public IEnumerable<DeviceInformation> GetMappableNetworkDevices()
        {
            using (objectBroker.Transaction.Begin())
            {
                return objectBroker[typeof(DeviceDataObject)].OfType<IExtendedMappableNetworkDevice>()
                    .SelectMany(d => d.SupportedRoutedAccessPorts.Select(p => new DeviceInformation(d, d.NetworkAddress, p.Port, p.Protocol)))
                    .ToList();
            }
        }

        public void CreatePortMappings(IEnumerable<PortMappingDataObject> portMappings)
        {
            using (objectBroker.Transaction.Begin())
            {
                foreach (var portMapping in portMappings)
                {
                    objectBroker.Add(portMapping);
                }

                objectBroker.Transaction.Commit();
            }
        }
    }
}
