using System.Net;

namespace Ixdalin.Vms.Config.PortMapping.RrasConfiguration.Data
{
    /// <summary>
    /// An RRAS port mapping entry.
    /// </summary>
    internal struct MappingEntry
    {
        /// <summary>
        /// Chaining to this() is needed so a struct's auto-properties can be assigned in its
        /// constructor.
        /// </summary>
        public MappingEntry(IPAddress privateIp, int privatePort, int publicPort) : this()
        {
            PrivateIp = privateIp;
            PrivatePort = privatePort;
            PublicPort = publicPort;
        }

        /// <summary>
        /// Gets the private (RRAS interface) IP address.
        /// </summary>
        public IPAddress PrivateIp { get; private set; }

        /// <summary>
        /// Gets the private (RRAS interface) listener port.
        /// </summary>
        public int PrivatePort { get; private set; }

        /// <summary>
        /// Gets the public (external network) listener port.
        /// </summary>
        public int PublicPort { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}({1}:{2} -> {3})", typeof(MappingEntry).Name, PrivateIp, PrivatePort, PublicPort);
        }
    }
}
