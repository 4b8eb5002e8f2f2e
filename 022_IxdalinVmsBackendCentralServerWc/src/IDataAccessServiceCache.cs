using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Backend.CentralServer.Access.AcsCommandProxy;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Evaluators;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Exceptions;
using Ixdalin.Vms.Backend.Shared;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Entity = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.Entity;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache
{
    /// <summary>
    /// Per-user-group view of cached entities, short ids, user groups and directive denials.
    /// </summary>
    public interface IDataAccessServiceCache
    {
        /// <summary>
        /// Results are nullable, presumably one per input id, for ids that have no short id or are
        /// not visible.
        /// </summary>
        IEnumerable<int?> GetShortIdsById(Guid userGroupId, IEnumerable<Guid> ids);

        /// <summary>
        /// Reverse lookup of GetShortIdsById, with null results for short ids that do not resolve.
        /// </summary>
        IEnumerable<Guid?> GetIdsByShortId(Guid userGroupId, IEnumerable<int> shortIds);
        /// <summary>
        /// Gets an Entity based on its ID
        /// </summary>
        /// <returns>If the Entity can be read, returns an Entity object, populated with the most recent data available from ObjectRepository.</returns>
        /// <exception cref="EntityNotVisibleException">Thrown if the entity cannot be seen by the user group.</exception>
        /// <exception cref="EntityNotFoundException">Thrown if the entity is not valid.</exception>
        bool TryLookupEntity(Guid userGroupId, Guid entityId, out Entity entity);

        /// <summary>
        /// Paged: from is the start offset and count is the page size. totalCount is the number of
        /// matches before paging.
        /// </summary>
        IEnumerable<Entity> GetEntities(int entityType, Guid userGroupId, int from, int count, out int totalCount);
        IEnumerable<Entity> GetEntities(int entityType, Guid userGroupId, int from, int count, EntityFilter filter, out int totalCount);


        /// <summary>
        /// Gets an Entity based on its Short ID
        /// </summary>
        /// <returns>If the Entity can be read, returns an Entity object, populated with the most recent data available from ObjectRepository.</returns>
        /// <exception cref="EntityNotVisibleException">Thrown if the entity cannot be seen by the user group.</exception>
        /// <exception cref="EntityNotFoundException">Thrown if the entity is not valid.</exception>
        bool TryLookupEntity(Guid userGroupId, int shortId, out Entity entity);

        /// <summary>
        /// Returns the Ids of all User Groups that are visible to the currently logged in user group.
        /// </summary>
        /// <returns>An array of User Group IDs.</returns>
        AuthenticationGroup[] GetVisibleUserGroups(Guid userGroupId);

        /// <summary>
        /// Looks up a user group by id.
        /// </summary>
        /// <param name="userGroupId">The id of the user group.</param>
        /// <returns>An AuthenticationGroup instance containing the name and approval code (legacy UM password) of the user group.</returns>
        AuthenticationGroup GetUserGroup(Guid userGroupId);

        /// <summary>
        /// Retrieve client directives of the given users' user groups.
        /// </summary>
        /// <param name="userGroupIds">The userverwaltung IDs of the users.</param>
        /// <returns>The client directives.</returns>
        ClientDirectives[] GetClientDirectives(Guid[] userGroupIds);

        /// <summary>
        /// directives receives the directive order that each denial mask in the result follows.
        /// Entities with no denials are left out of the result.
        /// </summary>
        IEnumerable<EntityDirectiveDenials> GetDenials(Guid userGroupId, int entityType,
                                               IEnumerable<Guid> entityIds,
                                               out Directive[] directives);

       /// <summary>
        /// Try to get an ancestor of the given type from the Entity's parent hierarchy.
        /// </summary>
        /// <param name="userGroupId">The id of the current user group.</param>
        /// <param name="entityId">Current entity to get parent of.</param>
        /// <param name="result">The desired ancestor or null if not found.</param>
        /// <returns>True if an appropriate ancestor was found</returns>
        /// <typeparam name="T">The desired ancestor type.</typeparam>
        bool TryGetAncestorOfType<T>(Guid userGroupId, Guid entityId, out T result) where T : Entity;
    }
}
