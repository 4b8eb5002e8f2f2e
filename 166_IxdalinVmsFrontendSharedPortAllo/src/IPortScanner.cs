using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.PortAllocation
{
    /// <summary>
    /// Finds the ports of a span that are already in use on the machine.
    /// </summary>
    public interface IPortScanner
    {
        IEnumerable<int> GetUsedPorts(int min, int max);
    }
}
