using System.Collections.Generic;
using ObjectRepository.Packages.Network;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    /// <summary>
    /// Takes the port mappings made for the server's network devices.
    /// </summary>
    public interface IVmsPortMapper
    {
        void CreatePortMappings(IEnumerable<PortMappingDataObject> portMappings);
    }
}
