using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.MultisiteServer;

namespace Ixdalin.Vms.Config.MultisiteExtensions.Accessor
{
    /// <summary>
    /// Implementation of IServerListProvider.
    /// </summary>
    internal class ServerListProvider : IServerListProvider
    {
        private readonly ObjectBroker broker;
        private readonly MultisiteServersRootDataObject multisiteServersRootDo;

        public ServerListProvider(ObjectBroker broker)
        {
            this.broker = broker;
            // The root object is looked up once and cached. If the first object is not this type,
            // the cast yields null.
            multisiteServersRootDo = broker[typeof(MultisiteServersRootDataObject)].GetFirst() as MultisiteServersRootDataObject;
        }

        #region IServerListProvider

        /// <summary>
        /// Accesses the server list root object.
        /// </summary>
        /// <returns>Returns server list root object.</returns>
        public MultisiteServersRootDataObject GetServersRoot()
        {
            return multisiteServersRootDo;
        }

        /// <summary>
        ///  Accesses the detail information of each single Multisite server stored in the local site.
        /// </summary>
        /// <returns>Returns Multisite Servers info objects.</returns>
        public IEnumerable<ServerDataObject> GetServers()
        {
            // Lazy iterator. Each enumeration reads the broker again, so repeated calls see
            // servers added or removed since the last one.
            foreach (ServerDataObject serverDO in broker[typeof(ServerDataObject)])
            {
                yield return serverDO;
            }
        }

        /// <summary>
        /// Accesses the listing information of Multisite servers stored in the local site.
        /// </summary>
        /// <returns>Returns Multisite Servers list objects.</returns>
        public IEnumerable<ServerListDataObject> GetServerHeaders()
        {
            // Lazy iterator, like GetServers. The headers are read from the broker each time it is
            // enumerated.
            foreach (ServerListDataObject serverListDO in broker[typeof(ServerListDataObject)])
            {
                yield return serverListDO;
            }
        }

        ///<summary>
        ///Adds a new server to the current set of servers.
        ///</summary>
        ///<param name="serverDo">Server to be added.</param>
        public void Add(ServerDataObject serverDo)
        {
            // Servers are added through the cached root's collection but removed through the
            // broker directly, so both paths must refer to the same repository.
            multisiteServersRootDo.MultisiteServers.Add(serverDo);
        }

        ///<summary>
        ///Removes a server from the current set of servers.
        ///</summary>
        ///<param name="serverDo">Server to be removed.</param>
        public void Remove(ServerDataObject serverDo)
        {
            // Removes the object from the broker rather than from the root's collection.
            broker.Remove(serverDo);
        }
        #endregion
    }
}
