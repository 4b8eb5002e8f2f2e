namespace ObjectRepository.Packages.Network
{
    using Ixdalin.Cctv.DeviceApi;

    /// <summary>
    /// The INetworkAddressTranslator interface represents an entity that translates network device IP addresses
    /// specific for a network who's view of the configuration is different to all the other networks. 
    /// </summary>
    public interface INetworkAddressTranslator
    {
        /// <summary>
        /// Translates the IP address using the specified network address translation method.
        /// </summary>
        /// <param name="address">The ip address of the network device in the local network view.</param>
        /// <returns>Depending on the translation mode selected the ip address is mapped into the remote network view.</returns>
        string TranslateAddress(string address);
        
        /// <summary>
        /// Translates the protocol using the specified network address translation method.
        /// </summary>
        /// <param name="address">The ip address of the network device in the local network view.</param>
        /// <param name="protocol">The protocol to translate.</param>
        /// <returns>Depending on the translation mode selected the protocol is mapped into the remote network view.</returns>
        string TranslateProtocol(string protocol, string address);

        /// <summary>
        /// Translates the streaming protocol using the specified network address translation method.
        /// </summary>
        /// <param name="address">The ip address of the network device in the local network view.</param>
        /// <param name="streamingProtocol">The streaming protocol.</param>
        /// <returns>Depending on the translation mode selected the streaming protocol is mapped into the remote network view.</returns>
        StreamingProtocol TranslateStreamingProtocol(StreamingProtocol streamingProtocol, string address);

        /// <summary>
        /// Translates the connection string using the specified network address translation method.
        /// </summary>
        /// <param name="connectionString">The connection string. Every IP address part is mapped.</param>
        /// <returns>Depending on the translation mode selected the connection string is mapped into the remote network view.</returns>
        string TranslateConnectionString(string connectionString);
    }
}
