/*
 * Holds what an authentication found about a user as get-only properties, all set once by the
 * constructor. Marked Serializable so it can be passed by value to remote callers.
 */
using System;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The user an authentication found: ids of the user, its group, profile and permission group.
    /// </summary>
    [Serializable]
    public class UserDetails
    {
        /// <summary>
        /// Four of the parameters are Guids and two are bools, so arguments swapped among them
        /// still compile and are stored unchecked.
        /// </summary>
        public UserDetails(Guid userId, string loginName, Guid userGroupId, string userGroupName, bool isLdapUser, Guid userProfileId, Guid permissionGroupId, bool isAdminUser)
        {
            UserId = userId;
            LoginName = loginName;
            UserGroupId = userGroupId;
            UserGroupName = userGroupName;
            IsLdapUser = isLdapUser;
            UserProfileId = userProfileId;
            PermissionGroupId = permissionGroupId;
            IsAdminUser = isAdminUser;
        }

        public Guid UserId { get; }
        public string LoginName { get; }
        public Guid UserGroupId { get; }
        public string UserGroupName { get; }
        public bool IsLdapUser { get; }
        public Guid UserProfileId { get; }
        public Guid PermissionGroupId { get; }
        public bool IsAdminUser { get; }
    }
}
