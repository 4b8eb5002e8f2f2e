/*
 * Carries one mappable device through port mapping: the address it is reached at, its private port
 * and protocol, and the broker mapping entry attached to it.
 */
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Network;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    public class DeviceInformation
    {
        public IMappableNetworkDevice Device { get; private set; }

        public string Address { get; private set; }

        public int PrivatePort { get; internal set; }

        public Protocol Protocol { get; internal set; }

        /// <summary>
        /// Null after construction and set once an existing or newly created mapping entry is
        /// attached.
        /// </summary>
        public PortMappingDataObject MappingEntry { get; internal set; }

        public DeviceInformation(IMappableNetworkDevice device, string address, int privatePort, Protocol protocol)
        {
            Device = device;
            Address = address;
            PrivatePort = privatePort;
            Protocol = protocol;
        }
    }
}
