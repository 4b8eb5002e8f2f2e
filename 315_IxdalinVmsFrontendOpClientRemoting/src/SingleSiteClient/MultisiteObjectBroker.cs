/*
 * Serves the configuration of every server the operator client is logged on to as one
 * IObjectBroker. It keeps the per-server ObjectBrokerClient instances in the base class's Clients
 * map and marks one of them as main. Calls without a server id, plus the event, the sync root and
 * the transaction manager, go to the main broker. Calls with a server id go to that server's
 * broker, or to the main broker when the id is unknown. A main client must be set through
 * SetMainServerSingleSiteClient before any member is used.
 */
namespace Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient
{
    using System;
    using System.Collections;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using ObjectRepository;
    using ObjectRepository.Elements;
    using ObjectRepository.Storage;
    using TypeCode = ObjectRepository.Types.TypeCode;
    using ObjectRepository.Types;

    /// <summary>
    /// The configuration of all servers the operator client is logged on to (the multisite <see cref="IObjectBroker"/>
    /// client of the central server manager): the main server's broker answers, a call naming a server id goes to the
    /// broker of that server.
    /// </summary>
    public class MultisiteObjectBroker : MultisiteClientBase<IObjectBroker, ObjectBrokerClient>, IObjectBroker
    {
        /// <summary>
        /// Null until a main server client is set, and null again after RemoveMainServerClient.
        /// </summary>
        private ObjectBrokerClient main;

        /// <summary>
        /// Every main-bound member goes through this property, so with no main broker they all
        /// throw InvalidOperationException instead of a null reference error.
        /// </summary>
        private ObjectBrokerClient Main => main ?? throw new InvalidOperationException("No main server configuration is loaded.");

        /// <summary>
        /// Falls back to the main broker for an id not in Clients. For example, GetObjectById(g, s)
        /// with an unknown s becomes Main.GetObjectById(g, s), which still carries s. With no main
        /// broker loaded, the fallback throws as Main does.
        /// </summary>
        private IObjectBroker Of(Guid serverId) => Clients.TryGetValue(serverId, out ObjectBrokerClient client) ? client : Main;

        public override void SetMainServerSingleSiteClient(ICentralServerProxyInfo serverProxyInfo, ISingleSiteClient singleSiteClient)
        {
            // The client is registered with the others before the cast, so an argument that is not
            // an ObjectBrokerClient is already added when the cast throws InvalidCastException.
            AddSingleSiteClient(serverProxyInfo, singleSiteClient);
            main = (ObjectBrokerClient)singleSiteClient;
        }

        public override void RemoveMainServerClient()
        {
            // Only the main reference is cleared; this method does not touch the Clients map, so
            // calls naming that server's id can still reach its broker.
            main = null;
        }

        /// <summary>
        /// Handlers are attached to whichever broker is main at that moment. After the main client
        /// changes, they stay on the old broker, and a later remove is sent to the new one.
        /// </summary>
        public event ObjectBroker.AfterObjectAddedDelegate AfterObjectAdded
        {
            add { Main.AfterObjectAdded += value; }
            remove { Main.AfterObjectAdded -= value; }
        }

        public object SyncRoot => Main.SyncRoot;
        public TransactionMgr Transaction => Main.Transaction;
        public object Add(object dataObject) => Main.Add(dataObject);
        public void Add(IEnumerator enumerator) => Main.Add(enumerator);
        public void Refresh(object dataObject) => Main.Refresh(dataObject);
        public void Refresh(IEnumerator enumerator) => Main.Refresh(enumerator);
        public void Refresh(Type classType) => Main.Refresh(classType);
        public DataObject GetObjectById(Guid guid) => Main.GetObjectById(guid);
        public DataObject GetObjectById(Guid guid, Type type) => Main.GetObjectById(guid, type);
        /// <summary>
        /// The server id is passed on to the chosen broker as well, so that broker receives the
        /// same arguments the caller gave.
        /// </summary>
        public DataObject GetObjectById(Guid guid, Guid serverId) => Of(serverId).GetObjectById(guid, serverId);
        public DataObject GetObjectById(Guid guid, TypeCode typeCode, Guid serverId) => Of(serverId).GetObjectById(guid, typeCode, serverId);
        public DataObject GetObjectById(Guid guid, Type type, Guid serverId) => Of(serverId).GetObjectById(guid, type, serverId);
        public T GetObjectById<T>(Guid guid) where T : DataObject => Main.GetObjectById<T>(guid);
        public T GetObjectByIdTemp<T>(Guid guid) where T : DataObject => Main.GetObjectByIdTemp<T>(guid);
        public T GetObjectById<T>(ObjectId objectId) where T : DataObject => Main.GetObjectById<T>(objectId);
        public DataObject GetObjectById(ObjectId id, Guid serverId) => Of(serverId).GetObjectById(id, serverId);
        public T GetObjectById<T>(Guid guid, Guid serverId) where T : DataObject => Of(serverId).GetObjectById<T>(guid, serverId);
        public T GetObjectById<T>(ObjectId objectId, Guid serverId) where T : DataObject => Of(serverId).GetObjectById<T>(objectId, serverId);
        public DataObject GetObjectById(ObjectId id) => Main.GetObjectById(id);
        public IExtent this[Type type] => Main[type];
        /// <summary>
        /// Unlike the indexer, which always reads the main broker, this chooses the broker by
        /// server id.
        /// </summary>
        public IExtent GetExtent(Guid serverId, Type type) => Of(serverId).GetExtent(serverId, type);
        public IExtent GetMainServerExtent(Type type) => Main.GetMainServerExtent(type);
        public void Remove(object o) => Main.Remove(o);
        public void Remove(IEnumerator enumerator) => Main.Remove(enumerator);
        public bool IsRemoved(object o) => Main.IsRemoved(o);
        public bool IsDirty(object dataObject) => Main.IsDirty(dataObject);
        public bool IsNew(object dataObject) => Main.IsNew(dataObject);
        public bool IsReadOnly(object dataObject) => Main.IsReadOnly(dataObject);
        public ICollection GetReferences(object dataObject) => Main.GetReferences(dataObject);
        public ICollection GetReferences(object dataObject, Guid serverId) => Of(serverId).GetReferences(dataObject, serverId);
        public ElementVersion[] GetObjectHistory(DataObject o) => Main.GetObjectHistory(o);
        public ElementVersion[] GetObjectHistory(ObjectId guid) => Main.GetObjectHistory(guid);
        /// <summary>
        /// Runs only on the main broker; orphans in other servers' configurations are not touched
        /// by this call.
        /// </summary>
        public int RemoveOrphanedObjects(Type type) => Main.RemoveOrphanedObjects(type);

        /// <summary>The servers' brokers belong to their clients, which dispose them.</summary>
        public void Dispose()
        {
        }
    }
}
