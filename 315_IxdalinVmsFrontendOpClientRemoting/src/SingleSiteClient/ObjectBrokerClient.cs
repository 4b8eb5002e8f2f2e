/*
 * Wraps one server's ObjectBroker, together with the StorageManager it was opened with, as that
 * server's IObjectBroker single-site client. Every IObjectBroker member is passed straight through
 * to the broker. The two owned resources are released separately: Dispose releases the broker and
 * CloseStorage releases the storage, so an owner has to call both. Permissions are applied by
 * handing a security provider to the storage, which makes StartPermissioning do nothing when no
 * storage was given.
 */
namespace Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient
{
    using System;
    using System.Collections;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using ObjectRepository;
    using ObjectRepository.Elements;
    using ObjectRepository.Storage;
    using ObjectRepository.Types;
    using TypeCode = ObjectRepository.Types.TypeCode;

    /// <summary>
    /// The object broker of one server (single site): the configuration the operator client holds of that server,
    /// opened on the server's configuration file. It answers as the server's <see cref="IObjectBroker"/> client.
    /// </summary>
    public class ObjectBrokerClient : ISingleSiteClient, IObjectBroker
    {
        /// <summary>
        /// Required; the constructor throws ArgumentNullException for null. Every forwarding member
        /// relies on it being set.
        /// </summary>
        private readonly ObjectBroker broker;
        /// <summary>
        /// May be null. Each use is guarded, so a broker without storage works, but it gets no
        /// permissioning and CloseStorage does nothing.
        /// </summary>
        private readonly StorageManager storage;

        public ObjectBrokerClient(ObjectBroker broker, StorageManager storage, Guid configurationId)
        {
            this.broker = broker ?? throw new ArgumentNullException(nameof(broker));
            this.storage = storage;
            // Stored as given, including Guid.Empty; the class itself never checks it.
            ConfigurationId = configurationId;
        }

        /// <summary>
        /// Exposes the inner broker itself, so calls made on it bypass this wrapper.
        /// </summary>
        public IObjectBroker ObjectBroker => broker;

        /// <summary>
        /// Read from the broker on every access instead of being stored.
        /// </summary>
        public Guid ServerId => broker.ServerId;

        /// <summary>The id of the configuration this broker was opened on (Guid.Empty where unknown).</summary>
        public Guid ConfigurationId { get; }

        /// <summary>Set once the user's permissions are applied to this broker.</summary>
        public bool IsAuthenticated { get; set; }

        /// <summary>
        /// Returns IObjectBroker regardless of the concrete broker type.
        /// </summary>
        public Type ClientType => typeof(IObjectBroker);

        /// <summary>
        /// Connection state changes are ignored: a broker over a loaded configuration does not
        /// react to them.
        /// </summary>
        public void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
        }

        /// <summary>Applies the user's object permissions to what this broker reads.</summary>
        public void StartPermissioning(ISecurityProvider securityProvider)
        {
            if (storage != null)
            {
                // Replaces any provider set earlier; a null storage means the call has no effect.
                storage.SecurityProvider = securityProvider;
            }
        }

        public void CloseStorage()
        {
            // Disposes only the storage and leaves the broker open; calling it with no storage
            // does nothing.
            storage?.Dispose();
        }

        public void Dispose()
        {
            // Disposes only the broker; the storage stays open until CloseStorage is called.
            broker.Dispose();
        }

        /// <summary>
        /// Subscriptions go straight to the inner broker's event, so a handler stays attached to it
        /// until it is removed or the broker is disposed.
        /// </summary>
        public event ObjectBroker.AfterObjectAddedDelegate AfterObjectAdded
        {
            add { broker.AfterObjectAdded += value; }
            remove { broker.AfterObjectAdded -= value; }
        }

        /// <summary>
        /// Callers lock on the broker's own sync root, so locks taken through this wrapper and
        /// through ObjectBroker are the same lock.
        /// </summary>
        public object SyncRoot => broker.SyncRoot;
        public TransactionMgr Transaction => broker.Transaction;
        public object Add(object dataObject) => broker.Add(dataObject);
        public void Add(IEnumerator enumerator) => broker.Add(enumerator);
        public void Refresh(object dataObject) => broker.Refresh(dataObject);
        public void Refresh(IEnumerator enumerator) => broker.Refresh(enumerator);
        public void Refresh(Type classType) => broker.Refresh(classType);
        public DataObject GetObjectById(Guid guid) => broker.GetObjectById(guid);
        public DataObject GetObjectById(Guid guid, Type type) => broker.GetObjectById(guid, type);
        public DataObject GetObjectById(Guid guid, Guid serverId) => broker.GetObjectById(guid, serverId);
        public DataObject GetObjectById(Guid guid, TypeCode typeCode, Guid serverId) => broker.GetObjectById(guid, typeCode, serverId);
        public DataObject GetObjectById(Guid guid, Type type, Guid serverId) => broker.GetObjectById(guid, type, serverId);
        public T GetObjectById<T>(Guid guid) where T : DataObject => broker.GetObjectById<T>(guid);
        public T GetObjectByIdTemp<T>(Guid guid) where T : DataObject => broker.GetObjectByIdTemp<T>(guid);
        public T GetObjectById<T>(ObjectId objectId) where T : DataObject => broker.GetObjectById<T>(objectId);
        public DataObject GetObjectById(ObjectId id, Guid serverId) => broker.GetObjectById(id, serverId);
        public T GetObjectById<T>(Guid guid, Guid serverId) where T : DataObject => broker.GetObjectById<T>(guid, serverId);
        public T GetObjectById<T>(ObjectId objectId, Guid serverId) where T : DataObject => broker.GetObjectById<T>(objectId, serverId);
        public DataObject GetObjectById(ObjectId id) => broker.GetObjectById(id);
        public IExtent this[Type type] => broker[type];
        public IExtent GetExtent(Guid serverId, Type type) => broker.GetExtent(serverId, type);
        public IExtent GetMainServerExtent(Type type) => broker.GetMainServerExtent(type);
        public void Remove(object o) => broker.Remove(o);
        public void Remove(IEnumerator enumerator) => broker.Remove(enumerator);
        public bool IsRemoved(object o) => broker.IsRemoved(o);
        public bool IsDirty(object dataObject) => broker.IsDirty(dataObject);
        public bool IsNew(object dataObject) => broker.IsNew(dataObject);
        public bool IsReadOnly(object dataObject) => broker.IsReadOnly(dataObject);
        public ICollection GetReferences(object dataObject) => broker.GetReferences(dataObject);
        public ICollection GetReferences(object dataObject, Guid serverId) => broker.GetReferences(dataObject, serverId);
        public ElementVersion[] GetObjectHistory(DataObject o) => broker.GetObjectHistory(o);
        public ElementVersion[] GetObjectHistory(ObjectId guid) => broker.GetObjectHistory(guid);
        public int RemoveOrphanedObjects(Type type) => broker.RemoveOrphanedObjects(type);
    }
}
