namespace ObjectRepository.Packages.Network
{
    using System.Collections.Generic;

    /// <summary>
    /// An IExtendedMappableNetworkDevice interface represents a mappable network device with extended mapping properties.
    /// </summary>
    public interface IExtendedMappableNetworkDevice : IMappableNetworkDevice
    {      
        
        /// <summary>
        /// Supported routed access ports of the device.
        /// </summary>
        IEnumerable<PortAndProtocol> SupportedRoutedAccessPorts { get; }
    }
}
