using System;
using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache
{
    /// <summary>
    /// What DataAccessServiceImpl reads from the cache beyond IDataAccessServiceCache. Paged calls
    /// take an offset and a count (-1: all from the offset) and give the count before paging.
    /// </summary>
    internal interface IDataAccessServiceCacheInternal : IDataAccessServiceCache
    {
        IEnumerable<InternalEntity> GetEntitiesById(int entityType, Guid userGroupId, IEnumerable<Guid> entityIds);

        bool TryLookupEntityType(Guid userGroupId, Guid entityId, out int entityType);

        /// <summary>
        /// The denials of the entities of one type that deny anything to any of the groups visible
        /// to userGroupId; totalCount counts those entities.
        /// </summary>
        IEnumerable<EntityDirectiveDenials> GetDenials(Guid userGroupId, bool isAdminGroup, int entityType, int from, int count, out int totalCount, out Directive[] directives);

        IEnumerable<AuxPropDefinitionEx> GetAuxPropDefinitions(int[] typeFilter, int maxCount);

        IEnumerable<EntityAuxProps> GetEntityAuxProps(int entityType, Guid userGroupId, int from, int count, out int totalCount);

        IEnumerable<EntityAuxProps> GetEntityAuxProps(int entityType, Guid userGroupId, IEnumerable<Guid> entityIds);

        /// <summary>
        /// The logical tree below itemToStartWith (Guid.Empty: all roots) depth first, from
        /// itemToContinue on (Guid.Empty: from the start).
        /// </summary>
        IEnumerable<LogicalTreeItem> GetLogicalTreeItems(Guid userGroupId, Guid itemToStartWith, int count, Guid itemToContinue, int maxDepth, out int totalCount);

        string GetInternalName();
    }
}
