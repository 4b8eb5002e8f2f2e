/*
 * Declares how stored Multisite server objects, their list entries and their root object are read,
 * added and removed.
 */
using System.Collections.Generic;
using ObjectRepository.Packages.MultisiteServer;

namespace Ixdalin.Vms.Config.MultisiteExtensions.Accessor
{
    internal interface IServerListProvider
    {
        MultisiteServersRootDataObject GetServersRoot();
        /// <summary>
        /// ServerListValidator enumerates this on every check to find name and address duplicates.
        /// </summary>
        IEnumerable<ServerDataObject> GetServers();
        IEnumerable<ServerListDataObject> GetServerHeaders();
        void Add(ServerDataObject serverDo);
        void Remove(ServerDataObject serverDo);
    }
}
