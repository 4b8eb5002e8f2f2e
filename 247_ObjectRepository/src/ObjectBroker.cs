using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Elements;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository {

    /// <summary>
    /// Controls access to the object repository. It's the main interface for the 
    /// ObjectRepository library's clients.
    /// <example>
    /// <para>
    /// - creating an <see cref="ObjectBroker"/> instance
    /// <code lang="C#">
    ///		// use the :MemoryStorage factory to create a broker that stores its data in memory
    ///     ObjectBroker broker = new ObjectBroker(new MemoryStorage());
    /// </code>
    /// </para>
    /// <para>
    /// - attaching an object to the broker
    /// <code lang="C#">
    ///     DataObject myObject = new DataObject();
    ///     broker.Add( myObject );
    /// </code>
    /// </para>
    /// <para>
    /// - obtaining an extent
    /// <code lang="C#">
    ///     IExtent extent = broker[typeof(MyObjects)];
    /// </code>
    /// </para>
    /// <para>
    /// - committing all objects to the underlying storage
    /// <code lang="C#">
    ///		broker.Transaction.Commit();
    /// </code>
    /// </para>
    /// </example>
    /// </summary>
    public sealed class ObjectBroker : IDisposable, IAddRemoveBroker, IObjectBroker, IServerIdProvider {

        /// <summary>
        /// the default size of the element cache
        /// </summary>
        private const int DefaultElementCacheSize = 400000000;

        /// <summary>
        /// This one lock object is handed to TransactionMgr, BindingEngine and BitLookupAccessor,
        /// so the broker and those components all serialize on it. It is also exposed through
        /// SyncRoot.
        /// </summary>
        private object syncRoot = new object();
                
        private TransactionMgr transactionMgr;
        private BindingEngine bindingEngine;
        /// <summary>
        /// Maps ObjectId to its single DataObject instance, so one id never has two live instances.
        /// It is cleared on reset and dispose.
        /// </summary>
        private Hashtable dataObjects = new Hashtable();

        private bool migrationMode = false;
        private bool disposed = false;

        private BitAllocationMgr bitAllocationMgr;
        private BitLookupAccessor bitLookupAccessor;

        private bool serverIdInitialized;
        private Guid serverId;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ObjectBroker));

        #region events

        /// <summary>
        /// callback definition for new object event
        /// </summary>
        public delegate void AfterObjectAddedDelegate(ObjectBroker broker, DataObject newObject);

        internal delegate void OnObjectsAddedDelegate(ObjectBroker broker, IEnumerable newObjects);

        /// <summary>
        /// this event is fired after the object was added to the broker but 
        /// before it's committed
        /// </summary>
        internal event OnObjectsAddedDelegate OnObjectsAdded;

        /// <summary>
        /// this event is fired after the object was added to the broker
        /// </summary>
        public event AfterObjectAddedDelegate AfterObjectAdded;

        #endregion

        /// <summary>
        /// constructor for a broker using the supplied <see cref="IElementProviderFactory"/> and cache size
        /// </summary>
        /// <param name="elementProviderFactory"></param>
        /// <param name="elementCacheSize"></param>
        public ObjectBroker(IElementProviderFactory elementProviderFactory, int elementCacheSize)
            : this(elementProviderFactory.CreateElementProvider(), elementCacheSize) {
        }

        /// <summary>
        /// constructor for a broker using the supplied <see cref="IElementProviderFactory"/> and default cache size
        /// </summary>
        /// <param name="elementProviderFactory"></param>
        public ObjectBroker(IElementProviderFactory elementProviderFactory)
            : this(elementProviderFactory.CreateElementProvider()) {
        }

        /// <summary>
        /// constructor for a broker using the supplied <see cref="IElementProvider"/>
        /// </summary>
        /// <param name="elementProvider"></param>
        public ObjectBroker(IElementProvider elementProvider)
            : this(elementProvider, DefaultElementCacheSize) {

        }

        /// <summary>
        /// constructor for a broker using the supplied <see cref="IElementProvider"/> and cache size
        /// </summary>
        /// <param name="elementProvider"></param>
        /// <param name="elementCacheSize"></param>
        public ObjectBroker(IElementProvider elementProvider, int elementCacheSize) {
            // The transaction manager must exist first; the binding engine and bit lookup accessor
            // are built on it.
            transactionMgr = new TransactionMgr(elementProvider, syncRoot, elementCacheSize);
            bindingEngine = new BindingEngine(transactionMgr, syncRoot);

            // These handlers keep the broker's cache and binding state in step with the
            // transaction manager. Dispose removes exactly this set.
            transactionMgr.OnReset += new TransactionMgr.ResetDelegate(transactionMgr_OnReset);
            transactionMgr.OnValidateObjectStore += new TransactionMgr.ValidateObjectStore(transactionMgr_OnValidateObjectStore);
            transactionMgr.OnModifyElement += new TransactionMgr.ModifyElementDelegate(transactionMgr_OnModifyElement);
            transactionMgr.OnTransactionCleanup += new TransactionMgr.TransactionCleanup(transactionMgr_OnTransactionCleanup);
            transactionMgr.BeforeFinalCommit += new TransactionMgr.BeforeFinalCommitDelegate(transactionMgr_BeforeFinalCommit);
            transactionMgr.ValidateObjectVisibility += new TransactionMgr.ValidateObjectVisibilityDelegate(transactionMgr_ValidateObjectVisibility);

            this.bitLookupAccessor = new BitLookupAccessor(transactionMgr, this.syncRoot);
            // Created last because it receives the broker itself.
            this.bitAllocationMgr = new BitAllocationMgr(this);
        }

        internal BitAllocationMgr BitAllocationMgr {
            get {
                return this.bitAllocationMgr;
            }
        }

        internal BitLookupAccessor BitLookupAccessor {
            get {
                return this.bitLookupAccessor;
            }
        }

        /// <summary>
        /// returns the object which is used to synchronize access in a multithreading scenario
        /// </summary>
        public object SyncRoot {
            get {
                return syncRoot;
            }
        }

        /// <summary>
        /// returns the current transaction manager
        /// </summary>
        public TransactionMgr Transaction {
            get {
                return transactionMgr;
            }
        }

        /// <summary>
        /// returns the server Id of the main storage server
        /// </summary>
        public Guid ServerId {
            get {
                // The id is read from the element provider once and cached until
                // InvalidateServerId is called.
                if (!this.serverIdInitialized) {
                    this.serverId = new Guid(this.transactionMgr.ElementProvider.Ident);
                    this.serverIdInitialized = true;
                }
                return this.serverId;
            }
        }

        /// <summary>
        /// invalidates the cached server Id
        /// </summary>
        public void InvalidateServerId() {
            this.serverIdInitialized = false;
        }

        internal bool DependencyChecking {
            get { return !bindingEngine.DisableChecking; }
            // The engine is reset before the flag changes, so visibility computed under the old
            // setting is not reused.
            set {
                bindingEngine.Reset();
                bindingEngine.DisableChecking = !value;
            }
        }

        internal bool InstantValidation {
            get { return transactionMgr.instantValidation; }
            set { transactionMgr.instantValidation = value; }
        }

        internal bool MigrationMode {
            get { return migrationMode; }
            set { migrationMode = value; }
        }

        internal void ResetBindingEngine() {
            this.bindingEngine.Reset();
        }

        /// <summary>
        /// attaches the given object to the broker
        /// </summary>
        /// <param name="dataObject">instance of <see cref="DataObject"/> or subtype</param>
        /// <returns>the <see cref="DataObject"/> given in dataObject</returns>
        public object Add(Object dataObject) {
            lock (syncRoot) {
                // Re-adding an object that is already attached here is a no-op returning the same
                // instance. An object attached to another broker is rejected.
                if (((IBrokerObject)dataObject).Broker == this) return dataObject;

                if (((IBrokerObject)dataObject).Broker != null) throw new RepositoryException("object already belongs to different broker!");

                // The element data is attached before the id is registered. If dataObjects already
                // holds this id, Hashtable.Add throws after the attach and before Broker is set.
                transactionMgr.Attach(((IBrokerObject)dataObject).ElementData);

                dataObjects.Add(((DataObject)dataObject).Id, dataObject);
                ((IBrokerObject)dataObject).Broker = this;

                // In migration mode, OnBrokerAdd and AfterObjectAdded are both skipped.
                if (!migrationMode) {
                    ((IBrokerObject)dataObject).OnBrokerAdd(this);

                    // AfterObjectAdded handlers run while syncRoot is held.
                    if (AfterObjectAdded != null) AfterObjectAdded(this, (DataObject)dataObject);
                }

                return dataObject;
            }
        }

        internal void Bind(DataObject dataObject) {
            lock (syncRoot) {
                if (!dataObjects.Contains(dataObject.Id)) dataObjects.Add(dataObject.Id, dataObject);
            }
        }

        /// <summary>
        /// Adds multiple objects to the broker at a time.
        /// behaves the same as calling add for each object in enumerator
        /// </summary>
        /// <param name="enumerator">IEnumerator with objects that should be added</param>
        public void Add(IEnumerator enumerator) {
            while (enumerator.MoveNext()) Add(enumerator.Current as DataObject);
        }

        /// <summary>
        /// Refresh the given object with the latest version from the storage.
        /// All elements of its types are also refreshed
        /// </summary>
        /// <param name="dataObject">object that should be refreshed</param>
        public void Refresh(Object dataObject) {
            lock (syncRoot) {
                if (((IBrokerObject)dataObject).Broker != this) throw new RepositoryException("object already belongs to different broker!");

                // owner set was assigned manually --> detach it from transaction manager
                if (((DataObject)dataObject).ownerSet != null) {
                    // A modified owner set stops the whole refresh: neither the owner set nor any
                    // type elements are detached.
                    if (((DataObject)dataObject).ownerSet.IsModified) return; // cannot refresh modified elements

                    transactionMgr.Detach(((DataObject)dataObject).ownerSet.SetKey);
                    ((DataObject)dataObject).ownerSet = null;
                }

                SetKey setKey = new SetKey();
                setKey._Version = ElementVersion.Latest;
                // remove also base classes so that references to base classes are also updated.
                foreach (TypeCode code in TypeSystem.TypeManager.GetMemberCodes(dataObject.GetType())) { // refresh members 
                    setKey._TypeCode = code;
                    transactionMgr.Detach(setKey);
                }
                foreach (TypeCode code in TypeSystem.TypeManager.GetClassCodes(dataObject.GetType())) { // refresh class elements
                    setKey._TypeCode = code;
                    transactionMgr.Detach(setKey);
                }

                // flush binding engine so that relation ship computation is recomputed
                bindingEngine.Reset();
            }
        }

        /// <summary>
        /// Refresh all elements from the broker that belongs to objects that were given in enumerator
        /// </summary>
        /// <param name="enumerator"></param>
        public void Refresh(IEnumerator enumerator) {
            while (enumerator.MoveNext()) Refresh(enumerator.Current as DataObject);
        }

        /// <summary>
        /// Refresh all elements that belongs to objects with the given class type
        /// </summary>
        /// <param name="classType"></param>
        public void Refresh(Type classType) {
            lock (syncRoot) {
                SetKey setKey = new SetKey();
                setKey._Version = ElementVersion.Latest;
                foreach (TypeCode code in TypeSystem.TypeManager.GetMemberCodes(classType)) { // refresh member elements
                    setKey._TypeCode = code;
                    transactionMgr.Detach(setKey);
                }
                foreach (TypeCode code in TypeSystem.TypeManager.GetClassCodes(classType)) { // refresh class elements
                    setKey._TypeCode = code;
                    transactionMgr.Detach(setKey);
                }

                // refresh owner sets for objects of given type
                setKey = new SetKey();
                // A fresh key is needed here because the loops above left _TypeCode set; reusing
                // that key would also restrict the owner-set detach below to the last class code.
                setKey._Version = ElementVersion.Latest;
                // Only cached instances of classType or its subclasses have their owner sets
                // detached.
                foreach (DataObject obj in dataObjects.Values) {
                    if ((obj.GetType() == classType || obj.GetType().IsSubclassOf(classType)) && obj.ownerSet != null) {
                        // Unlike Refresh(Object), a modified owner set here is only skipped; other
                        // objects of the type are still refreshed.
                        if (!obj.ownerSet.IsModified) {
                            obj.ownerSet = null;
                            setKey._Owner = obj.Id;
                            transactionMgr.Detach(setKey);
                        }
                    }
                }
                bindingEngine.Reset();
            }
        }

        internal void Release(ObjectId id) {
            lock (syncRoot) {
                DataObject dataObject = dataObjects[id] as DataObject;
                if (dataObject != null) {
                    ISetKey setKey;
                    if (dataObject.ownerSet != null) setKey = dataObject.ownerSet.SetKey;
                    else {
                        setKey = new SetKey();
                        ((SetKey)setKey)._Owner = id;
                        ((SetKey)setKey)._Version = ElementVersion.Latest;
                    }

                    transactionMgr.Detach(setKey);

                    dataObject.ownerSet = null;
                    dataObject.broker = null;
                    dataObjects.Remove(id);
                } else {
                    ISetKey setKey = new SetKey();
                    ((SetKey)setKey)._Owner = id;
                    ((SetKey)setKey)._Version = ElementVersion.Latest;

                    transactionMgr.Detach(setKey);
                }
            }
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" />
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public DataObject GetObjectById(Guid guid) {
            return GetObjectById(guid, typeof(DataObject));
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" /> and server Id
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public DataObject GetObjectById(Guid guid, Guid serverId) {
            // Guid.Empty matches any server. A different non-empty server id yields null rather
            // than an exception. The same rule applies to every serverId overload here.
            if (serverId != Guid.Empty && !serverId.Equals(ServerId)) return null;
            return GetObjectById(guid, typeof(DataObject));
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" />
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="typeCode">only includes objects that inherit from the given type</param>
        /// <returns></returns>
        public DataObject GetObjectById(Guid guid, TypeCode typeCode) {
            // Looks up the guid under exactly this type code; no base or derived type codes are
            // tried.
            return GetObjectById(new ObjectId(guid.ToByteArray(), typeCode));
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" />
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="typeCode">only includes objects that inherit from the given type</param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public DataObject GetObjectById(Guid guid, TypeCode typeCode, Guid serverId) {
            if (serverId != Guid.Empty && !serverId.Equals(ServerId)) return null;
            return GetObjectById(new ObjectId(guid.ToByteArray(), typeCode));
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" />
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type">only includes objects that inherit from the given type</param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public DataObject GetObjectById(Guid guid, Type type, Guid serverId) {
            if (serverId != Guid.Empty && !serverId.Equals(ServerId)) return null;
            return GetObjectById(guid, type);
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" />
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="type">only includes objects that inherit from the given type</param>
        /// <returns></returns>
        public DataObject GetObjectById(Guid guid, Type type) {
            // The first attempt passes TypeCode.Null, so the transaction manager resolves the
            // stored type code and type plays no part. Only if that fails are the class codes of
            // type tried one by one.
            lock (syncRoot) {
                // try without typecode...
                DataObject dataObject = this.GetObjectById(new ObjectId(guid.ToByteArray(), TypeCode.Null));
                if (dataObject != null) return dataObject;

                // without luck? ...try typecodes
                foreach (TypeCode code in TypeSystem.TypeManager.GetClassCodes(type)) {
                    dataObject = this.GetObjectById(new ObjectId(guid.ToByteArray(), code));
                    if (dataObject != null) return dataObject;
                }
                return null;
            }
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" />
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public T GetObjectById<T>(Guid guid) where T : DataObject {
            // The cast throws InvalidCastException if the object found is not a T; null passes
            // through.
            return (T)GetObjectById(guid, typeof(T));
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" />
        /// This method is obsolete. Please use GetObjectById.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public T GetObjectByIdTemp<T>(Guid guid) where T : DataObject {
            return this.GetObjectById<T>(guid);
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="ObjectId" /> with a typecode
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public T GetObjectById<T>(ObjectId objectId) where T : DataObject {
            return (T)GetObjectById(objectId);
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="ObjectId" /> with a typecode and server id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public DataObject GetObjectById(ObjectId id, Guid serverId) {
            if (serverId != Guid.Empty && !serverId.Equals(ServerId)) return null;
            return GetObjectById(id);
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="Guid" /> and server id
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public T GetObjectById<T>(Guid guid, Guid serverId) where T : DataObject {
            if (serverId != Guid.Empty && !serverId.Equals(ServerId)) return null;
            return this.GetObjectById<T>(guid);
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="ObjectId" /> with a typecode and server id
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        public T GetObjectById<T>(ObjectId objectId, Guid serverId) where T : DataObject {
            if (serverId != Guid.Empty && !serverId.Equals(ServerId)) return null;
            return this.GetObjectById<T>(objectId);
        }

        /// <summary>
        /// returns a <see cref="DataObject" /> by its <see cref="ObjectId" /> with a typecode
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataObject GetObjectById(ObjectId id) {
            lock (syncRoot) {

                // ObjectId.Null always yields null.
                if (id == ObjectId.Null) return null;

                // search for translation of object type (Guid -> TypeCode) if required
                if (id.TypeCode == TypeCode.Null) id = new ObjectId(id.Guid, transactionMgr.QueryForTypeCode(id.Guid));

                // The cache is tried first; it never creates instances.
                DataObject dataObject = GetObjectFromCache(id);
                if (dataObject != null) return dataObject;
                // The type code is still Null when the guid could not be resolved, so there is
                // nothing to load.
                if (id.TypeCode == TypeCode.Null) return null;

                // make check if the object can be loaded because GetObject is also
                // called by the ObjectStore which would create artificial objects, too
                // ...if not then check that the return class type fits our needs

                IElement element = ((IElementQuery)transactionMgr).GetMemberElement(id, id, id.TypeCode);
                // GetObject creates an instance for any id it is given, so the owner element must
                // exist and carry exactly the requested type code. Otherwise a guid stored under
                // another type would produce an artificial object.
                if (element == null || element.TypeCode != id.TypeCode) return null;

                // A null owner set lets the instance fetch its own owner set when needed.
                return GetObject(id, null);
            }
        }

        /// <summary>
        /// Returns null for deleted ids, for a cached instance whose type code differs from id, and
        /// for instances the binding engine reports as invisible.
        /// </summary>
        private DataObject GetObjectFromCache(ObjectId id) {
            lock (syncRoot) {
                if (id == ObjectId.Null) return null;
                if (transactionMgr.IsMarkedForDelete(id)) return null;

                DataObject dataObject = dataObjects[id] as DataObject;
                if (dataObject == null || dataObject.Id.TypeCode != id.TypeCode) return null;
                if (bindingEngine.IsVisible(dataObject.Id)) return dataObject;

                return null;
            }
        }

        /// <summary>
        /// Creates and caches an instance when none exists. An instance created here stays cached
        /// even if it is invisible and null is returned.
        /// </summary>
        internal DataObject GetObject(ObjectId id, ElementSet ownerSet) {
            lock (syncRoot) {

                if (id == ObjectId.Null) return null;
                if (transactionMgr.IsMarkedForDelete(id)) return null;

                DataObject dataObject = dataObjects[id] as DataObject;
                if (dataObject == null) {
                    // create a transient object instance and
                    // associate it with an existing persistent 
                    // object within the datastore

                    if (id.TypeCode == TypeCode.Null) return null;
                    Type type = TypeSystem.TypeManager.GetClassType(id.TypeCode);
                    // An unknown type code yields null instead of an exception.
                    if (type == null) return null;

                    // The second argument allows a non-public parameterless constructor. A type
                    // without any parameterless constructor throws MissingMethodException.
                    dataObject = ((Activator.CreateInstance(type, true)) as DataObject);
                    ((IBrokerObject)dataObject).Init(this, id, ownerSet);

                    // The instance is registered only after Init, so its Id is set.
                    dataObjects.Add(dataObject.Id, dataObject);
                }

                if (bindingEngine.IsVisible(dataObject.Id)) return dataObject;
                return null;
            }
        }

        /// <summary>
        /// Every cached instance is dropped. A later lookup creates a new instance for the same id,
        /// distinct from any instance callers still hold.
        /// </summary>
        private void transactionMgr_OnReset() {
            lock (syncRoot) {
                dataObjects.Clear();
                this.bindingEngine.Reset();
                this.bitLookupAccessor.Invalidate();
                this.bitAllocationMgr.Invalidate();
            }
        }

        /// <summary>
        /// Instances stay cached but are made hollow so their elements are reloaded. The loop
        /// iterates a snapshot, so changes to the Hashtable during MakeHollow cannot break
        /// enumeration.
        /// </summary>
        private void transactionMgr_OnTransactionCleanup() {
            lock (syncRoot) {
                // unload elements of all objects from memory
                foreach (IBrokerObject brokerObject in new ArrayList(dataObjects.Values)) {
                    brokerObject.MakeHollow();
                }
                this.bindingEngine.Reset();
                
                // reset backdoor accessor
                this.bitLookupAccessor.Invalidate();
                this.bitAllocationMgr.Invalidate();
            }
        }

        private void transactionMgr_OnValidateObjectStore(ObjectId id, ref bool skip) {
            lock (syncRoot) {
                // Objects that cannot be resolved (deleted, invisible, unknown type) are skipped.
                // This lookup may create and cache an instance as a side effect.
                if (GetObject(id, null) == null) skip = true;
            }
        }

        private void transactionMgr_OnModifyElement(IElement element, byte[] newContent, ObjectId newRefId) {
            // if a reference was removed then reset binding engine so that relationship and orphan check is re-invoked
            if (newContent == null && newRefId == ObjectId.Null && element.RefId != ObjectId.Null) {
                lock (syncRoot) {
                    bindingEngine.Reset();
                }
            }
        }

        /// <summary>
        /// New objects are collected under the lock, but the event is raised after the lock is
        /// released, so OnObjectsAdded handlers do not run holding syncRoot. Handlers may receive
        /// an empty list when no committed owner is new.
        /// </summary>
        private void transactionMgr_BeforeFinalCommit(IEnumerable ownerIds) {
            if (OnObjectsAdded != null) {
                ArrayList addedObjects = new ArrayList();
                lock (syncRoot) {
                    foreach (ObjectId ownerId in ownerIds) {
                        DataObject dataObject = dataObjects[ownerId] as DataObject;
                        if (dataObject != null && IsNew(dataObject)) addedObjects.Add(dataObject);
                    }
                }
                OnObjectsAdded(this, addedObjects);
            }
        }

        /// <summary>
        /// The transaction manager asks the broker for visibility, so both use the same binding
        /// engine result.
        /// </summary>
        private void transactionMgr_ValidateObjectVisibility(ObjectId ownerId, out bool visible) {
            lock (syncRoot) {
                visible = bindingEngine.IsVisible(ownerId);
            }
        }

        #region IObjectBroker Members

        /// <summary>
        /// accesses an extent of a specific type, derviations are included
        /// </summary>
        public IExtent this[Type type] {
            get {
                lock (syncRoot) {
                    // A new extent is created on every access; nothing is cached.
                    return new TypeExtent(this, type);
                }
            }
        }

        /// <summary>
        /// accesses an extent of a specific type, derivations are included
        /// </summary>
        /// <param name="type">specifies the object type</param>
        /// <param name="serverId">specifies the server guid</param>
        /// <returns>null if the serverId doesn't match the broker's own server id, otherwise the extent</returns>
        public IExtent GetExtent(Guid serverId, Type type) {
            if (serverId != Guid.Empty && !serverId.Equals(this.ServerId)) {
                return null;
            }

            return this[type];
        }

        /// <summary>
        /// accesses an extent of a specific type, derivations are included. always returns the extent for the
        /// main storage server if the broker has multiple ones.
        /// </summary>
        /// <param name="type">specifies the object type</param>
        /// <returns>the extent</returns>
        public IExtent GetMainServerExtent(Type type) {
            return this[type];
        }

        #endregion

        #region IAddRemoveBroker Members

        /// <summary>
        /// removes a specified object
        /// </summary>
        /// <param name="o">specifies the object to remove</param>
        public void Remove(Object o) {
            lock (syncRoot) {
                if (((IBrokerObject)o).Broker != this) throw new RepositoryException("object isn't associated to this broker!");
                // Removal is refused unless the working version is the latest one.
                if (transactionMgr.WorkingVersion != ElementVersion.Latest) throw new RepositoryException("working version is historical - changes are not possible!");

                // delete is processed in the BindingEngine.Bind() method
                ((IBrokerObject)o).Delete();

                // The reset makes the next visibility check process the deletion.
                bindingEngine.Reset();
            }
        }

        /// <summary>
        /// removes a set of objects from the broker
        /// </summary>
        /// <param name="enumerator">contains objects to remove from broker</param>
        public void Remove(IEnumerator enumerator) {
            while (enumerator.MoveNext()) Remove(enumerator.Current as DataObject);
        }

        /// <summary>
        /// checks if the object was removed from the broker (or correspondingly from the working version in the transaction manager)
        /// </summary>
        /// <param name="o">any object</param>
        /// <returns><i>true</i> if the object was removed, otherwise <i>false</i></returns>
        public bool IsRemoved(object o) {
            if (!(o is DataObject)) return false;

            lock (syncRoot) {
                // An object counts as removed when it is marked for delete or when the binding
                // engine no longer sees it, so unreachable objects are reported as removed too.
                if (transactionMgr.IsMarkedForDelete(((IBrokerObject)o).Id)) return true;
                return !bindingEngine.IsVisible(((DataObject)o).Id);
            }
        }

        #endregion

        /// <summary>
        /// checks if the object was modified
        /// </summary>
        public bool IsDirty(object dataObject) {
            if (!(dataObject is DataObject)) return false;

            lock (syncRoot) {
                // An object whose owner set was never loaded is reported as not dirty.
                if (((DataObject)dataObject).ownerSet != null) return ((DataObject)dataObject).ownerSet.IsModified;
                return false;
            }
        }

        /// <summary>
        /// checks if the object is new within the current transaction
        /// </summary>
        /// <param name="dataObject">specifies the object to check</param>
        /// <returns><i>true</i>, if the object is considered new, otherwise <i>false</i></returns>
        public bool IsNew(object dataObject) {
            if (!(dataObject is DataObject)) return false;

            lock (syncRoot) {
                if (((DataObject)dataObject).ownerSet != null) return ((DataObject)dataObject).GetOwnerElement(false).State == ElementState.Added;
                return false;
            }
        }

        /// <summary>
        /// checks if changes are allowed on an object
        /// </summary>
        /// <param name="dataObject">specifies the object to check</param>
        /// <returns><i>true</i>, if the object is read-only, otherwise <i>false</i></returns>
        public bool IsReadOnly(object dataObject) {
            if (!(dataObject is DataObject)) return false;

            lock (syncRoot) {
                ((DataObject)dataObject).FetchOwnerSet();
                return ((DataObject)dataObject).ownerSet.IsReadOnly;
            }
        }

        /// <summary>
        /// returns all objects that references the given object
        /// </summary>
        /// <param name="dataObject">search condition in order to obtain objects that reference the given one</param>
        /// <returns>ArrayList of <see cref="DataObject"/> containing all references</returns>
        public ICollection GetReferences(Object dataObject) {
            lock (syncRoot) {
                SetKey setKey = new SetKey();
                // This is a reverse lookup: elements whose reference is this object's id, at the
                // latest version.
                setKey._Ref = ((IBrokerObject)dataObject).Id;
                setKey._Version = ElementVersion.Latest;

                IElementData retval = transactionMgr.GetElementData(new ISetKey[] { setKey }).ElementData[0];
                // No matching data yields an empty list, not null.
                if (retval == null) return new ArrayList();

                ArrayList refOwnerSets = new ArrayList(retval.Count);
                foreach (IElement element in retval) {
                    // Referencing owners that cannot be resolved are left out. The list holds one
                    // entry per referencing element, so an owner referencing twice appears twice.
                    DataObject refObject = this.GetObjectById(element.OwnerId);
                    if (refObject != null) refOwnerSets.Add(refObject);
                }

                return refOwnerSets;
            }
        }

        /// <summary>
        /// returns all objects that references the given object
        /// </summary>
        /// <param name="dataObject">search condition in order to obtain objects that reference the given one</param>
        /// <param name="serverId">server id (empty guid means local server)</param>
        /// <returns>ArrayList of <see cref="DataObject"/> containing all references, null if the sever id doesn't match this broker's own server id</returns>
        public ICollection GetReferences(Object dataObject, Guid serverId) {
            if (serverId != Guid.Empty && !serverId.Equals(this.ServerId)) {
                return null;
            }

            return GetReferences(dataObject);
        }

        /// <summary>
        /// returns the history of a DataObject as ElementVersion[]. 
        /// The array contains all versions in which the object
        /// was written to the database.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ElementVersion[] GetObjectHistory(DataObject o) {
            // A null object yields an empty array. An object attached to another broker, or to
            // none, throws.
            if (o == null) return new ElementVersion[0];
            if (((IBrokerObject)o).Broker != this) throw new RepositoryException("object does not belong to this broker!");
            return GetObjectHistory(((IBrokerObject)o).Id);
        }

        /// <summary>
        /// returns the history of an object id as ElementVersion[]. 
        /// The array contains all versions in which the object
        /// was written to the database.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public ElementVersion[] GetObjectHistory(ObjectId guid) {
            lock (syncRoot) {

                SetKey setKey = new SetKey();
                setKey._Owner = guid;
                setKey._Version = this.Transaction.WorkingVersion;
                // IncludeDeleted makes the versions in which the object was deleted part of the
                // history.
                setKey._History = true;
                setKey.Option = SetOption.IncludeDeleted;

                bool uncommittedChanges;
                ElementVersion retriveVersion;

                // The element provider is queried directly, not through the transaction manager.
                IElementData result = Transaction.elementProvider.GetElementData(setKey, out retriveVersion, out uncommittedChanges);
                ElementSet elementData = result as ElementSet;
                Hashtable contents = new Hashtable();

                // store all versions inside a hashtable - to get rid of duplicates
                foreach (Element element in elementData) {
                    // Versions are used as Hashtable keys so duplicates collapse, e.g. elements at
                    // versions 3, 5, 3, 7 give 3, 5, 7.
                    contents[element.Version] = null;
                }
                ArrayList versions = new ArrayList(contents.Keys);
                // ArrayList.Sort orders by ElementVersion's own comparison, giving ascending
                // history.
                versions.Sort();

                return versions.ToArray(typeof(ElementVersion)) as ElementVersion[];
            }
        }

        /// <summary>
        /// removes orphaned objects, i.e. all objects that can't be reached by any root object.
        /// objects with missing authorization are kept
        /// </summary>
        /// <param name="type">specifies the object type</param>
        /// <returns>the number of removed objects</returns>
        public int RemoveOrphanedObjects(Type type) {

            // Checking is switched off while the extent is read so that it also yields objects the
            // binding engine would hide. The old setting is restored in finally, even if ToArray
            // throws. IsRemoved below then runs with checking back on and marks the unreachable
            // ones.
            bool dependencyChecking = DependencyChecking;
            int retval = 0;

            object[] all;

            try {
                DependencyChecking = false;
                all = this[type].ToArray();
            } finally {
                DependencyChecking = dependencyChecking;
            }

            foreach (DataObject o in all) {
                // Objects whose owner element carries the missing-authorization marker are kept
                // even when unreachable.
                if (IsRemoved(o) && !IsAuthorizationMissing(o)) {
                    // Each Remove resets the binding engine, so visibility for the remaining
                    // objects in the loop is computed again.
                    Remove(o);
                    retval++;
                }
            }
            logger.DebugFormat("removed {0} orphaned objects for type {1}", retval, type.Name);
            return retval;
        }

        private bool IsAuthorizationMissing(object o) {
            if (!(o is DataObject)) return false;

            Element element = ((IBindingQuery)transactionMgr).GetOwnerElement(((DataObject)o).Id) as Element;
            return (element != null && element.RefId == ObjectId.MissingAuthorization);
        }

        #region IDisposable Members

        /// <summary>
        /// <see cref="IDisposable"/>
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls do nothing because disposed is checked under the lock. With disposing
        /// false nothing is released.
        /// </summary>
        private void Dispose(bool disposing) {
            if (disposing) { // Get rid of managed resources
                lock (syncRoot) {
                    if (!disposed) {
                        // Removing with a new delegate works because delegate equality compares
                        // target and method.
                        transactionMgr.OnReset -= new TransactionMgr.ResetDelegate(transactionMgr_OnReset);
                        transactionMgr.OnValidateObjectStore -= new TransactionMgr.ValidateObjectStore(transactionMgr_OnValidateObjectStore);
                        transactionMgr.OnModifyElement -= new TransactionMgr.ModifyElementDelegate(transactionMgr_OnModifyElement);
                        transactionMgr.OnTransactionCleanup -= new TransactionMgr.TransactionCleanup(transactionMgr_OnTransactionCleanup);
                        transactionMgr.BeforeFinalCommit -= new TransactionMgr.BeforeFinalCommitDelegate(transactionMgr_BeforeFinalCommit);
                        transactionMgr.ValidateObjectVisibility -= new TransactionMgr.ValidateObjectVisibilityDelegate(transactionMgr_ValidateObjectVisibility);

                        // The handlers are removed first, so whatever the reset raises no longer
                        // reaches this broker.
                        transactionMgr.Reset();
                        // The broker disposes the element provider even when the caller passed it
                        // in, so the provider must not be used after Dispose.
                        transactionMgr.elementProvider.Dispose();
                        dataObjects.Clear();

                        disposed = true;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// extensions
    /// </summary>
    public static class ObjectBrokerExtensions {

        /// <summary>
        /// returns all objects that are stored in the given broker typed as T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="broker"></param>
        /// <returns></returns>
        public static IEnumerable<T> GetAllObjects<T>(this IObjectBroker broker) {
            // Cast is lazy; a non-T element throws InvalidCastException only when enumeration
            // reaches it.
            return broker[typeof(T)].Cast<T>();
        }

        /// <summary>
        /// returns the first object of a given subtype from the broker
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="broker"></param>
        /// <returns></returns>
        public static T GetFirst<T>(this IObjectBroker broker) where T : DataObject {
            return broker[typeof(T)].GetFirst<T>();
        }
    }

    /// <summary>
    /// wrapper datastructure for toplists which keeps the initial size
    /// of the wrapped element data
    /// </summary>
    internal class TopListItem {
        private int initialSize;
        private IElementData data;

        public TopListItem(IElementData data) {
            this.data = data;
            // The size is captured once; later growth of the wrapped data does not change
            // InitialSize.
            this.initialSize = data.Size;
        }

        public int InitialSize {
            get { return this.initialSize; }
        }

        public bool IsModified {
            get { return this.data.IsModified; }
        }

        public IElementData Data {
            get { return this.data; }
        }

        /// <summary>
        /// Equality and hash code delegate to the wrapped data.
        /// </summary>
        public override bool Equals(object obj) {
            return this.data.Equals(obj);
        }

        public override int GetHashCode() {
            return this.data.GetHashCode();
        }

        public override string ToString() {
            return string.Format("{0} InitialSize: {1}", this.data.SetKey._TypeCode.DebugInfo, this.initialSize);
        }
    }
}
