using System.Collections.Generic;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    /// <summary>
    /// The ports of the central server that a client reaches through a port mapping or an SSH
    /// tunnel: its remoting ports and the WCF service ports of its configuration.
    /// </summary>
    public static class ServerPortsInformation
    {
        public static IEnumerable<int> VmsBackendPorts
        {
            get
            {
                return new[] { GartevoPorts.CentralServerPort, GartevoPorts.PureRemotingCentralServerPort, 5390, 5391, 5392, 5410, 5411 };
            }
        }
    }
}
