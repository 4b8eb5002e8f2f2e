using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository;
using ObjectRepository.Packages;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using log4net;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    /// <summary>
    /// Base for the per-entity caches. A global cache is filled once at startup by building
    /// entities, and each user group gets a cache of its own that reuses the global entities by id.
    /// Both are guarded by RecordCacheLock.
    /// </summary>
    internal abstract class EntityRetriever
    {
        /// <summary>
        /// Returned by GetPort when the connection string carries no port that can be parsed.
        /// </summary>
        private const int RcppDefaultPort = 1756;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(EntityRetriever));

        private readonly Dictionary<Guid, Dictionary<Guid, InternalEntity>> recordCacheByGroup = new Dictionary<Guid, Dictionary<Guid, InternalEntity>>();

        /// <summary>
        /// The record cache lock.
        /// </summary>
        protected readonly object RecordCacheLock = new object();

        private Dictionary<Guid, InternalEntity> globalRecordCache;

        /// <summary>
        /// The broker.
        /// </summary>
        protected readonly IObjectBroker Broker;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityRetriever"/> class.
        /// </summary>
        /// <param name="broker">
        /// The broker.
        /// </param>
        protected EntityRetriever(IObjectBroker broker)
        {
            this.Broker = broker;
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public virtual void Invalidate()
        {
            // Drops both caches; the next FillGlobalCache rebuilds the global one, and per-group
            // caches are rebuilt on their next access.
            lock (this.RecordCacheLock)
            {
                if (this.globalRecordCache != null)
                {
                    this.globalRecordCache.Clear();
                    this.globalRecordCache = null;
                }

                this.recordCacheByGroup.Clear();
            }
        }

        /// <summary>
        /// Fills the global cache if it is not filled already.
        /// </summary>
        /// <returns>The data served to the ServerConfigurationAPI after service initialization.</returns>
        public IEnumerable<InternalEntity> FillGlobalCache()
        {
            lock (this.RecordCacheLock)
            {
                if (this.globalRecordCache == null)
                {
                    // Only this call passes true, so entities are created here and nowhere else. A
                    // duplicate Id in the records makes ToDictionary throw and leaves the cache
                    // null.
                    this.globalRecordCache = this.RetrieveRecords(true, Guid.Empty).ToDictionary(entity => entity.Id, entity => entity);
                }

                // A copy is returned, so the caller may enumerate it outside the lock.
                return this.globalRecordCache.Values.ToList();
            }
        }

        /// <summary>
        /// Retrieves the specified entities.
        /// </summary>
        /// <param name="userGroupId">The logical tree of the current user.</param>
        /// <param name="from">From.</param>
        /// <param name="totalCount">The count of all entities.</param>
        /// <returns>
        /// A collection of entities.
        /// </returns>
        public IEnumerable<InternalEntity> Retrieve(Guid userGroupId, int from, out int totalCount)
        {
            var entities = this.GetFromCache(userGroupId).Values;

            totalCount = entities.Count;
            // Skip is deferred and runs over the live dictionary values after the lock is
            // released; a concurrent Invalidate clears only the global dictionary, which is a
            // different object from this group's dictionary.
            return entities.Skip(from);
        }

        public IEnumerable<InternalEntity> Retrieve(Guid userGroupId, int from, int count, out int totalCount)
        {
            ICollection<InternalEntity> entities = this.GetFromCache(userGroupId).Values;
            totalCount = entities.Count;
            // A count of -1 means all items from "from" onward, see TakeFromList.
            return TakeFromList(entities, from, count);
        }

        public IEnumerable<InternalEntity> Retrieve(Guid userGroupId, HashSet<Guid> ids)
        {
            var globalCache = this.GetFromCache(userGroupId);
            var result = new List<InternalEntity>();
            InternalEntity entity;
            foreach (Guid id in ids)
            {
                if (globalCache.TryGetValue(id, out entity))
                {
                    result.Add(entity);
                }
            }
            return result;
        }

        public IEnumerable<InternalEntity> Retrieve(Guid userGroupId, int from, int count, EntityFilter filter, out int totalCount)
        {
            ICollection<InternalEntity> entities = this.GetFromCache(userGroupId).Values;
            IEnumerable<InternalEntity> result = this.Filter(entities, filter);

            // Filter returns a list here, so Count does not enumerate the source twice.
            totalCount = result.Count();
            return TakeFromList(result, from, count);
        }

        /// <summary>
        /// Retrieves entities for the given <paramref name="ids" /> from the global cache.
        /// </summary>
        /// <param name="ids">The identifiers.</param>
        /// <returns>A collection of entities</returns>
        public IEnumerable<InternalEntity> RetrieveFromGlobalCache(HashSet<Guid> ids)
        {
            var result = new List<InternalEntity>();

            lock (this.RecordCacheLock)
            {
                foreach (Guid id in ids)
                {
                    InternalEntity entity;
                    // Without a filled global cache this returns nothing rather than building
                    // entities.
                    if (this.globalRecordCache != null && this.globalRecordCache.TryGetValue(id, out entity))
                    {
                        result.Add(entity);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Retrieves an array of records for the specified user.
        /// The filtering is hardcoded and depends on the entity.
        /// </summary>
        /// <param name="duringServiceInitialization">
        /// If <c>true</c> the record retrieval was initiated during service initialization time or during server configuration activation.
        /// If <c>false</c> the record retrieval was initiated by a test connection
        /// or a client requesting an updated server configuration.
        /// </param>
        /// <param name="userGroupId">The logical tree of the user.</param>
        /// <returns>An array of entities.</returns>
        protected abstract IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId);

        /// <summary>
        /// Retrieves entities from the global cache (in case <paramref name="duringServiceInitialization"/> is <see langword="false"/>). Otherwise creates new ones.
        /// </summary>
        /// <typeparam name="TDataObject">The type of the data object the entities should be retrieved for.</typeparam>
        /// <param name="duringServiceInitialization">Indicated whether the retrieval is done during binary startup. If <see langword="false"/>, entities are retrieved from the global cache.</param>
        /// <param name="createEntity">The create entity function.</param>
        /// <param name="getDataObjectId">The function to get the identifier from a data object.</param>
        /// <returns>A collection of entities.</returns>
        protected IList<InternalEntity> RetrieveEntities<TDataObject>(bool duringServiceInitialization, Func<TDataObject, InternalEntity> createEntity, Func<TDataObject, Guid> getDataObjectId)
        {
            using (this.Broker.Transaction.Begin())
            {
                return this.RetrieveEntities(duringServiceInitialization, this.Broker[typeof(TDataObject)], createEntity, getDataObjectId);
            }
        }

        /// <summary>
        /// Retrieves entities from the global cache (in case <paramref name="duringServiceInitialization"/> is <see langword="false"/>). Otherwise creates new ones.
        /// </summary>
        /// <typeparam name="TDataObject">The type of the data object the entities should be retrieved for.</typeparam>
        /// <param name="duringServiceInitialization">Indicated whether the retrieval is done during binary startup. If <see langword="false"/>, entities are retrieved from the global cache.</param>
        /// <param name="dataObjects">The data objects.</param>
        /// <param name="createEntity">The create entity function.</param>
        /// <param name="getDataObjectId">The function to get the identifier from a data object.</param>
        /// <returns>
        /// A collection of entities.
        /// </returns>
        protected IList<InternalEntity> RetrieveEntities<TDataObject>(bool duringServiceInitialization, IEnumerable dataObjects, Func<TDataObject, InternalEntity> createEntity, Func<TDataObject, Guid> getDataObjectId)
        {
            var entities = new List<InternalEntity>();

            // Every item is cast to TDataObject, so the broker collection must hold only that type
            // or the cast throws outside the try block.
            foreach (TDataObject dataObject in dataObjects)
            {
                InternalEntity entity = null;
                try
                {
                    if (duringServiceInitialization)
                    {
                        entity = createEntity(dataObject);
                    }
                    else
                    {
                        var id = getDataObjectId(dataObject);
                        lock (this.RecordCacheLock)
                        {
                            // After startup the entity is only looked up by id; data objects added
                            // since the global cache was filled are left out until the cache is
                            // rebuilt.
                            if (this.globalRecordCache == null || !this.globalRecordCache.TryGetValue(id, out entity))
                            {
                                entity = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    //This is a "catch all" to make sure the service doesn't break on serious exceptions caused by a special
                    //configuration. The purpose is to avoid exceptions before filling the cache or to continue after an exception during cache filling.
                    Logger.Error(string.Format("Exception retrieving entity for {0} (duringServiceInitialization = {1})", dataObject, duringServiceInitialization), ex);
                }

                // Null stands for a failed creation, an id missing from the global cache, or a
                // creator that returned null; all of these are skipped silently.
                if (entity != null)
                {
                    entities.Add(entity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Filters the specified list of entities (for example by name or type).
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>
        /// A collection of filtered entities.
        /// </returns>
        protected virtual IEnumerable<InternalEntity> Filter(IEnumerable<InternalEntity> entities, EntityFilter filter)
        {
            var result = new List<InternalEntity>();

            foreach (InternalEntity entity in entities)
            {
                // A null list means no restriction on that criterion; an empty list matches
                // nothing.
                if (filter.EntityTypes == null || filter.EntityTypes.Contains(entity.Entity.EntityType))
                {
                    if (filter.DisplayNames == null || filter.DisplayNames.Contains(entity.Entity.DisplayName))
                    {
                        result.Add(entity);
                    }
                }
            }

            return result;
        }

        private Dictionary<Guid, InternalEntity> GetFromCache(Guid userGroupId)
        {
            lock (this.RecordCacheLock)
            {
                Dictionary<Guid, InternalEntity> records;
                // The first request for a group builds its cache from the global cache and keeps
                // it until Invalidate. The group id is not used by the retrievers shown, so every
                // group gets the same entities.
                if (!this.recordCacheByGroup.TryGetValue(userGroupId, out records))
                {
                    var internalEntities = this.RetrieveRecords(false, userGroupId);
                    records = internalEntities != null
                                  ? internalEntities.ToDictionary(internalEntity => internalEntity.Id, internalEntity => internalEntity)
                                  : new Dictionary<Guid, InternalEntity>();
                    this.recordCacheByGroup.Add(userGroupId, records);
                }

                return records;
            }
        }

        /// <summary>
        /// Takes a range from a list of items.
        /// </summary>
        /// <typeparam name="TType">The type of the entities.</typeparam>
        /// <param name="entities">The entities.</param>
        /// <param name="from">From.</param>
        /// <param name="count">The count.</param>
        /// <returns>
        /// A collection of entities.
        /// </returns>
        public static IEnumerable<TType> TakeFromList<TType>(IEnumerable<TType> entities, int from, int count)
        {
            var result = new List<TType>();
            // Any other negative count gives an empty result through Take.
            if (count == -1)
            {
                result.AddRange(entities.Skip(from));
            }
            else
            {
                result.AddRange(entities.Skip(from).Take(count));
            }
            return result;
        }

        /// <summary>
        /// Gets the TCP port parsed from the connection string.
        /// If the connection string is invalid or does not contain a port number, the default port of RCPP will be returned.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>Port number of TCP connection. Or default port (1756) for RCPP.</returns>
        protected static int GetPort(string connectionString)
        {
            var deviceUrl = new DeviceUrl(connectionString);
            int portIdx = deviceUrl.NetworkAddress.LastIndexOf(":", StringComparison.Ordinal);

            int port;
            if (portIdx > -1 && int.TryParse(deviceUrl.NetworkAddress.Substring(portIdx + 1), out port))
            {
                return port;
            }

            return RcppDefaultPort;
        }
    }
}
