namespace ObjectRepository.Packages.Network
{
    /// <summary>
    /// A port together with its protocol.
    /// </summary>
    public struct PortAndProtocol
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PortAndProtocol"/> struct.
        /// </summary>
        public PortAndProtocol(int port, Protocol protocol) : this()
        {
            // The chained this() call makes sure the struct is fully set before the auto-property
            // setters run.
            Port = port;
            Protocol = protocol;
        }

        public int Port { get; private set; }

        public Protocol Protocol { get; private set; }
    }
}
