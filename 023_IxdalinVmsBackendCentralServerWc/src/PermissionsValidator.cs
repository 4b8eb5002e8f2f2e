using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    /// <summary>
    /// Checks a user group's permissions as the session's data access service serves them: the
    /// client directives of the group, and per entity its visibility and the group's directive
    /// denials (one bit per user group, in the order of the user groups).
    /// </summary>
    internal class PermissionsValidator
    {
        private readonly DeviceControlServiceExceptionsProvider exceptionsProvider;
        private readonly DeviceControlServiceHelperProvider helperProvider;

        internal PermissionsValidator(DeviceControlServiceExceptionsProvider exceptionsProvider, DeviceControlServiceHelperProvider helperProvider)
        {
            this.exceptionsProvider = exceptionsProvider;
            this.helperProvider = helperProvider;
        }

        /// <summary>
        /// Throws an authorization fault unless the user group of the context (else the session's)
        /// has the client directive the selector reads.
        /// </summary>
        public void ValidateOperatingPermissionsOrThrow(AuthorizationContext authContext, Func<ClientDirectives, bool> directiveSelector, string operationName)
        {
            Guid userGroupId = helperProvider.GetUserGroupId(authContext);
            ClientDirectives directives = helperProvider.DataAccess == null ? null
                : (helperProvider.DataAccess.GetClientDirectives(new[] { userGroupId }) ?? new ClientDirectives[0]).FirstOrDefault(d => d.UserGroupId == userGroupId);
            if (directives == null || !directiveSelector(directives))
            {
                throw exceptionsProvider.GetAuthorizationException(
                    string.Format("User ('{0}') has no permission to {1}.", helperProvider.GetFullUserName(authContext), operationName), authContext);
            }
        }

        /// <summary>
        /// The cameras of the list that the user group sees and for which it is not denied the
        /// directive.
        /// </summary>
        public IEnumerable<Guid> GetPermittedCameraIds(Guid[] cameraIds, AuthorizationContext authContext, Directive directive)
        {
            Guid userGroupId = helperProvider.GetUserGroupId(authContext);
            return cameraIds.Where(id => IsPermitted(id, (int)EntityType.Camera, userGroupId, directive)).ToArray();
        }

        public bool ValidateEntityPermission(Guid entityId, int entityType, AuthorizationContext authContext, Directive directive)
        {
            return IsPermitted(entityId, entityType, helperProvider.GetUserGroupId(authContext), directive);
        }

        private bool IsPermitted(Guid entityId, int entityType, Guid userGroupId, Directive directive)
        {
            var dataAccess = helperProvider.DataAccess;
            if (dataAccess == null || !(dataAccess.GetEntitiesByIds(new[] { entityId }) ?? new Entity[0]).Any(e => e.Id == entityId && e.EntityType == entityType))
            {
                return false;
            }

            int group = Array.FindIndex(dataAccess.GetUserGroups() ?? new AuthenticationGroup[0], g => g.Id == userGroupId);
            if (group < 0)
            {
                return false;
            }

            foreach (DirectiveDenialResults results in dataAccess.GetDirectiveDenialsByEntityIds(new[] { entityId }) ?? new DirectiveDenialResults[0])
            {
                int index = results.Directives == null ? -1 : Array.IndexOf(results.Directives, (int)directive);
                EntityDirectiveDenials denials = index < 0 || results.DenialsPerEntity == null ? null : results.DenialsPerEntity.FirstOrDefault(d => d.EntityId == entityId);
                byte[] mask = denials == null || denials.Denials == null || index >= denials.Denials.Length ? null : denials.Denials[index].DenialMask;
                if (mask != null && group / 8 < mask.Length && (mask[group / 8] & (1 << (group % 8))) != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
