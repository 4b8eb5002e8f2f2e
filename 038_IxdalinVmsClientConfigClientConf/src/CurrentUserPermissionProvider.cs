/*
 * Resolves the current user's configuration permissions in two lookups: the permission group id
 * from the session context, then the user-group object and the first permissions directive whose
 * Target is that group, both fetched through the object broker.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Types;
using System.Collections;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    internal class CurrentUserPermissionProvider : IUserPermissionProvider
    {
        private const string PermissionGroupId = "PermissionGroupId";
        private ObjectId? cachedGroupId;
        private readonly ObjectBroker broker;
        public CurrentUserPermissionProvider(ObjectBroker broker)
        {
            this.broker = broker;
        }
        private ObjectId? GetGroupId()
        {
            // Only a found id is cached; while the session context lacks the key, every call looks
            // it up again.
            if (!cachedGroupId.HasValue)
            {
                Hashtable sessionContext = ServiceProvider.GetObject<ISessionContextAccessor>().GetSessionContext();
                if (sessionContext != null && sessionContext.ContainsKey(PermissionGroupId))
                {
                    // The stored value must be an ObjectId; the cast throws for anything else.
                    cachedGroupId = (ObjectId)sessionContext[PermissionGroupId];
                }
            }
            return cachedGroupId;
        }
        public ObjectRepository.Packages.UserManagement.UserGroupBaseDataObject RetrieveUserGroupDataObject()
        {
            var userGroupId = GetGroupId();
            return userGroupId.HasValue ?
                broker.GetObjectById<UserGroupBaseDataObject>(userGroupId.Value) :
                null;
        }
        public ConfigPermissionsDirectiveObject RetrieveConfigPermissionsDirectiveObject()
        {
            var userGroup = RetrieveUserGroupDataObject();
            // No group id or no group object yields null instead of a query.
            return userGroup == null ?
                null :
                broker[typeof(ConfigPermissionsDirectiveObject)].Filter(nameof(ConfigPermissionsDirectiveObject.Target), userGroup).
                    GetFirst<ConfigPermissionsDirectiveObject>();
        }
    }
}
