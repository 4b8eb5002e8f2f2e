/*
 * Answers the data access service's queries from per-type retrievers, keyed by entity type number
 * and filled once from the broker in the constructor. A lookup by id first finds which retriever
 * holds the id for the user group, then fetches the entity from that retriever. Short id lookups
 * scan all retrievers. Denials combine a type's provider with the group's visible user groups. The
 * logical tree is walked from the broker inside a transaction, with each node's authorization
 * checked for the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using Entity = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.Entity;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache
{
    /// <summary>
    /// The data access service's view of the configuration: one retriever per entity type, filled
    /// from the broker when the cache is built, and one denial provider per entity type.
    /// </summary>
    internal class DataAccessServiceCache : IDataAccessServiceCacheInternal
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DataAccessServiceCache));

        private readonly IObjectBroker broker;
        private readonly AuthenticationGroupRetriever userGroups;
        private readonly Dictionary<int, EntityRetriever> retrievers = new Dictionary<int, EntityRetriever>();
        private readonly Dictionary<int, DirectiveDenialsProvider> denialsProviders = new Dictionary<int, DirectiveDenialsProvider>();

        public DataAccessServiceCache(IObjectBroker broker, IDeviceTypeDataTranslator deviceTypeDataTranslator)
        {
            this.broker = broker;
            userGroups = new AuthenticationGroupRetriever(broker);
            // This is a factory, so the translator is fetched from the broker each time a
            // retriever invokes it.
            Func<INetworkAddressTranslator> addressTranslator = () => NetworkAddressTranslatorProvider.Get(broker);
            // One monitor retriever serves both the Monitor type and MonitorChannelRetriever,
            // which is built on it.
            var monitors = new MonitorRetriever(broker);
            retrievers.Add((int)EntityTypeAll.Server, new SiteInfoRetriever(broker));
            retrievers.Add((int)EntityTypeAll.Folder, new FolderRetriever(broker));
            retrievers.Add((int)EntityTypeAll.Recorder, new RecorderRetriever(deviceTypeDataTranslator, addressTranslator, broker));
            retrievers.Add((int)EntityTypeAll.EncoderVcs, new EncoderRetriever(deviceTypeDataTranslator, addressTranslator, broker));
            retrievers.Add((int)EntityTypeAll.Camera, new CameraRetriever(broker));
            retrievers.Add((int)EntityTypeAll.Relay, new RelayRetriever(broker));
            retrievers.Add((int)EntityTypeAll.Input, new InputRetriever(broker));
            retrievers.Add((int)EntityTypeAll.Storage, new StorageRetriever(broker));
            retrievers.Add((int)EntityTypeAll.UserButton, new UserButtonRetriever(broker));
            retrievers.Add((int)EntityTypeAll.MapFolder, new MapFolderRetriever(broker));
            retrievers.Add((int)EntityTypeAll.Monitor, monitors);
            retrievers.Add((int)EntityTypeAll.MonitorChannel, new MonitorChannelRetriever(monitors, broker));
            retrievers.Add((int)EntityTypeAll.TrsDevice, new TrsDeviceRetriever(broker));

            // One access-by-logical-tree provider instance serves all seven types listed below.
            var accessByLogicalTree = new AccessByLogicalTreeDirectiveDenialsProvider();
            foreach (EntityTypeAll type in new[] { EntityTypeAll.Folder, EntityTypeAll.Relay, EntityTypeAll.Input, EntityTypeAll.Storage, EntityTypeAll.UserButton, EntityTypeAll.MapFolder, EntityTypeAll.TrsDevice })
            {
                denialsProviders.Add((int)type, accessByLogicalTree);
            }

            // MonitorGroup and IntrusionPanel have a provider but no retriever, so their denials
            // are built from an empty entity list. Types with a retriever but no provider, such as
            // Server or Recorder, get no denials at all.
            denialsProviders.Add((int)EntityTypeAll.Camera, new CameraDirectiveDenialsProvider());
            denialsProviders.Add((int)EntityTypeAll.Monitor, new MonitorDirectiveDenialsProvider());
            denialsProviders.Add((int)EntityTypeAll.MonitorGroup, new MonitorGroupDirectiveDenialsProvider());
            denialsProviders.Add((int)EntityTypeAll.IntrusionPanel, new IntrusionPanelDirectiveDenialsProvider());

            // Each retriever fills on its own, so one failing type does not stop the rest from
            // being cached.
            foreach (var retriever in retrievers)
            {
                try
                {
                    retriever.Value.FillGlobalCache();
                }
                catch (Exception e)
                {
                    // A type whose package is not installed leaves only its own entities out.
                    Logger.Error(string.Format("Entities of type {0} cannot be read", (EntityTypeAll)retriever.Key), e);
                }
            }
        }

        public IEnumerable<int?> GetShortIdsById(Guid userGroupId, IEnumerable<Guid> ids)
        {
            Entity entity;
            // Gives one result per input id, in input order. An id that is not found, or whose
            // entity has a negative ShortId, gives null, so [a, b] with a's ShortId 5 and b
            // unknown gives [5, null]. ToList runs the lookups at once, while the shared entity
            // variable is used by one call at a time.
            return ids.Select(id => TryLookupEntity(userGroupId, id, out entity) && entity.ShortId >= 0 ? entity.ShortId : (int?)null).ToList();
        }

        public IEnumerable<Guid?> GetIdsByShortId(Guid userGroupId, IEnumerable<int> shortIds)
        {
            Entity entity;
            // Likewise gives one Guid or null per short id, in input order.
            return shortIds.Select(shortId => TryLookupEntity(userGroupId, shortId, out entity) ? entity.Id : (Guid?)null).ToList();
        }

        public bool TryLookupEntity(Guid userGroupId, Guid entityId, out Entity entity)
        {
            int entityType;
            // Works in two steps: find the type whose retriever returns this id for the group,
            // then fetch the entity from that retriever.
            entity = TryLookupEntityType(userGroupId, entityId, out entityType)
                ? GetEntitiesById(entityType, userGroupId, new[] { entityId }).First().Entity
                : null;
            return entity != null;
        }

        public bool TryLookupEntity(Guid userGroupId, int shortId, out Entity entity)
        {
            int totalCount;
            // Scans every retriever's records for the group in dictionary order and takes the
            // first match. ShortId -1 never matches, because negative short ids are excluded.
            entity = retrievers.Values.SelectMany(r => r.Retrieve(userGroupId, 0, out totalCount)).Select(e => e.Entity)
                .FirstOrDefault(e => e.ShortId >= 0 && e.ShortId == shortId);
            return entity != null;
        }

        public IEnumerable<Entity> GetEntities(int entityType, Guid userGroupId, int from, int count, out int totalCount)
        {
            // The out parameter needs a value on every path, and an unknown entity type returns an
            // empty list with totalCount 0.
            totalCount = 0;
            EntityRetriever retriever;
            return retrievers.TryGetValue(entityType, out retriever)
                ? retriever.Retrieve(userGroupId, from, count, out totalCount).Select(e => e.Entity).ToList()
                : new List<Entity>();
        }

        public IEnumerable<Entity> GetEntities(int entityType, Guid userGroupId, int from, int count, EntityFilter filter, out int totalCount)
        {
            totalCount = 0;
            EntityRetriever retriever;
            return retrievers.TryGetValue(entityType, out retriever)
                ? retriever.Retrieve(userGroupId, from, count, filter, out totalCount).Select(e => e.Entity).ToList()
                : new List<Entity>();
        }

        public IEnumerable<InternalEntity> GetEntitiesById(int entityType, Guid userGroupId, IEnumerable<Guid> entityIds)
        {
            EntityRetriever retriever;
            return retrievers.TryGetValue(entityType, out retriever)
                ? retriever.Retrieve(userGroupId, new HashSet<Guid>(entityIds))
                : new InternalEntity[0];
        }

        public bool TryLookupEntityType(Guid userGroupId, Guid entityId, out int entityType)
        {
            var ids = new HashSet<Guid> { entityId };
            // Where is lazy, so retrievers are queried in dictionary order only until the first
            // one that holds the id. The value -1 stands for none and makes the method return
            // false.
            entityType = retrievers.Where(r => r.Value.Retrieve(userGroupId, ids).Any()).Select(r => r.Key).DefaultIfEmpty(-1).First();
            return entityType >= 0;
        }

        public AuthenticationGroup[] GetVisibleUserGroups(Guid userGroupId)
        {
            return userGroups.RetrieveAllUserGroups(userGroupId);
        }

        public AuthenticationGroup GetUserGroup(Guid userGroupId)
        {
            return userGroups.RetrieveUserGroup(userGroupId);
        }

        public ClientDirectives[] GetClientDirectives(Guid[] userGroupIds)
        {
            return userGroups.RetrieveClientDirectives(userGroupIds);
        }

        public IEnumerable<EntityDirectiveDenials> GetDenials(Guid userGroupId, int entityType, IEnumerable<Guid> entityIds, out Directive[] directives)
        {
            return CreateDenials(userGroupId, entityType, GetEntitiesById(entityType, userGroupId, entityIds), out directives);
        }

        public IEnumerable<EntityDirectiveDenials> GetDenials(Guid userGroupId, bool isAdminGroup, int entityType, int from, int count, out int totalCount, out Directive[] directives)
        {
            EntityRetriever retriever;
            // All of the type's entities are fetched and only the denials are paged, so totalCount
            // counts denials rather than entities.
            IEnumerable<InternalEntity> entities = retrievers.TryGetValue(entityType, out retriever)
                ? retriever.Retrieve(userGroupId, 0, -1, out _)
                : new InternalEntity[0];
            IList<EntityDirectiveDenials> denials = CreateDenials(userGroupId, entityType, entities, out directives);
            totalCount = denials.Count;
            return EntityRetriever.TakeFromList(denials, from, count);
        }

        /// <summary>
        /// The denial bits follow the order of GetVisibleUserGroups(userGroupId).
        /// </summary>
        private IList<EntityDirectiveDenials> CreateDenials(Guid userGroupId, int entityType, IEnumerable<InternalEntity> entities, out Directive[] directives)
        {
            DirectiveDenialsProvider provider;
            // A type without a provider yields empty directives and no denials.
            if (!denialsProviders.TryGetValue(entityType, out provider))
            {
                directives = new Directive[0];
                return new List<EntityDirectiveDenials>();
            }

            directives = provider.Directives;
            // Each visible group is resolved to its data object, keeping the order that the denial
            // bits follow.
            UserGroupBaseDataObject[] groups = GetVisibleUserGroups(userGroupId).Select(g => userGroups.RetrieveDataObject(g.Id)).ToArray();
            // The provider reads the groups and entities inside a broker transaction, which is
            // closed when the list is returned.
            using (broker.Transaction.Begin())
            {
                return provider.CreateEntityDirectiveDenials(groups, entities);
            }
        }

        public bool TryGetAncestorOfType<T>(Guid userGroupId, Guid entityId, out T result) where T : Entity
        {
            result = null;
            Entity entity;
            var visited = new HashSet<Guid>();
            // Climbs by ParentId, checking the start entity first, so a call with T = Camera on a
            // camera id returns that camera. The walk stops at the first T, at an id that cannot
            // be looked up for the group, or at an id already visited, which keeps a parent cycle
            // from looping forever.
            while (result == null && TryLookupEntity(userGroupId, entityId, out entity) && visited.Add(entityId))
            {
                result = entity as T;
                entityId = entity.ParentId;
            }

            return result != null;
        }

        /// <summary>
        /// The configuration defines no auxiliary properties.
        /// </summary>
        public IEnumerable<AuxPropDefinitionEx> GetAuxPropDefinitions(int[] typeFilter, int maxCount)
        {
            return new AuxPropDefinitionEx[0];
        }

        public IEnumerable<EntityAuxProps> GetEntityAuxProps(int entityType, Guid userGroupId, int from, int count, out int totalCount)
        {
            // totalCount is 0, matching the empty result.
            totalCount = 0;
            return new EntityAuxProps[0];
        }

        public IEnumerable<EntityAuxProps> GetEntityAuxProps(int entityType, Guid userGroupId, IEnumerable<Guid> entityIds)
        {
            return new EntityAuxProps[0];
        }

        public IEnumerable<LogicalTreeItem> GetLogicalTreeItems(Guid userGroupId, Guid itemToStartWith, int count, Guid itemToContinue, int maxDepth, out int totalCount)
        {
            var items = new List<LogicalTreeItem>();
            using (broker.Transaction.Begin())
            {
                // The group's data object decides, node by node, which parts of the tree are
                // listed.
                UserGroupBaseDataObject group = userGroups.RetrieveDataObject(userGroupId);
                foreach (LogicalTreeNodeRoot root in broker[typeof(LogicalTreeNodeRoot)])
                {
                    // With Guid.Empty as the start, every root is inside from the beginning;
                    // otherwise listing begins below the node whose id matches.
                    AddTreeItems(root, Guid.Empty, itemToStartWith == Guid.Empty, itemToStartWith, 0, maxDepth, group, items);
                }
            }

            totalCount = items.Count;
            // totalCount covers all listed items before paging. start is the index of
            // itemToContinue; an unknown id, which FindIndex reports as -1, restarts at 0.
            int start = itemToContinue == Guid.Empty ? 0 : Math.Max(0, items.FindIndex(i => i.Id == itemToContinue));
            return EntityRetriever.TakeFromList(items, start, count);
        }

        private static void AddTreeItems(LogicalTreeNode node, Guid parentId, bool inside, Guid itemToStartWith, int depth, int maxDepth, UserGroupBaseDataObject group, List<LogicalTreeItem> items)
        {
            // An unauthorized node hides its whole subtree, its children included.
            if (!group.HasAuthorization(node))
            {
                return;
            }

            if (inside)
            {
                var linked = node.LinkedObject as DataObject;
                items.Add(new LogicalTreeItem { Id = node.NodeId, ParentId = parentId, DisplayName = node.DisplayName, IdOfAssociatedEntity = linked != null ? linked.DataObjectId : Guid.Empty });
                // depth counts only listed levels, starting from 0: maxDepth 0 lists one level,
                // maxDepth 1 lists two, and a negative maxDepth lists all levels.
                if (maxDepth >= 0 && depth >= maxDepth)
                {
                    return;
                }

                depth++;
            }

            foreach (LogicalTreeNode child in node.Children)
            {
                // A child is inside when its parent is, or when its parent is the start node. So
                // the start node itself is not listed, only what lies below it.
                AddTreeItems(child, node.NodeId, inside || node.NodeId == itemToStartWith, itemToStartWith, depth, maxDepth, group, items);
            }
        }

        public string GetInternalName()
        {
            using (broker.Transaction.Begin())
            {
                var root = broker[typeof(CoreDataRootUserGroup)].GetFirst<CoreDataRootUserGroup>();
                // Returns null when the broker holds no root user group.
                return root != null ? root.InternalName : null;
            }
        }
    }
}
