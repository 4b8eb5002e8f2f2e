using ObjectRepository.Packages.Network;

namespace ObjectRepository.Packages.Network
{
    /// <summary>
    /// An IMappableNetworkDevice interface represents a network device that is mappable (has port mappings).
    /// </summary>
    public interface IMappableNetworkDevice
    {
        /// <summary>
        /// Gets the network (IP) address of this device.
        /// </summary>
        string NetworkAddress { get; }
    }
}
