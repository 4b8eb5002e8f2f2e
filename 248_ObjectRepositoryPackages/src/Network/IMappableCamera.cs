namespace ObjectRepository.Packages.Network
{
    /// <summary>
    /// Interface for cameras that are mappable. Mapping means that the camera has an additional IP address and port
    /// that can be accessed via different network interfaces. 
    /// </summary>
    public interface IMappableCamera
    {
        /// <summary>
        /// The address of the camera as seen from its own network, before any mapping is applied.
        /// </summary>
        string LocalNetworkAddress { get; }

        /// <summary>
        /// Gets the local protocol for this network device. Typically, this can be http, https, or rcpp.
        /// </summary>
        /// <value>The protocol.</value>
        string LocalProtocol { get; }
    }
}
