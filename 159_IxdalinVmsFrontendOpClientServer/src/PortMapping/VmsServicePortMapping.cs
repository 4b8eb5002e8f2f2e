/*
 * Answers which local port a server port was mapped to, from a dictionary of server port to local
 * port that is kept as given, so later changes by its owner show through.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Communication.Client;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    /// <summary>
    /// The local ports allocated for the server's ports (0: not mapped).
    /// </summary>
    public class VmsServicePortMapping : IVmsServicePortMapping
    {
        private readonly IDictionary<int, int> mappedPorts;

        public VmsServicePortMapping(IDictionary<int, int> mappedPorts)
        {
            this.mappedPorts = mappedPorts;
        }

        public bool TryGetMappedPort(int port, out int mappedPort)
        {
            // An unmapped port returns false with mappedPort left at 0, because TryGetValue sets
            // the default value.
            return mappedPorts.TryGetValue(port, out mappedPort);
        }
    }
}
