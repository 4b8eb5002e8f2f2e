/*
 * Scans every UserGroupDataObject held by the object broker to answer LDAP group questions. A
 * group counts only when its LdapUserGroup text is not null, empty or whitespace.
 */
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.LdapGroups
{
    internal static class LdapUserGroupHelper
    {
        public static int NextAvailableLdapUserGroupIndex(IObjectBroker broker)
        {
            // The running maximum starts at 0, so the result is at least 1. For example, linked
            // groups with indexes 2 and 5, plus an unlinked group with index 9, give 6.
            int maxLdapUserGroupIndex = 0;
            foreach (var dataObject in broker[typeof(UserGroupDataObject)])
            {
                var userGroup = dataObject as UserGroupDataObject;

                if (!string.IsNullOrWhiteSpace(userGroup.LdapUserGroup) &&
                    userGroup.LdapUserGroupIndex > maxLdapUserGroupIndex)
                    maxLdapUserGroupIndex = userGroup.LdapUserGroupIndex;
            }

            return maxLdapUserGroupIndex + 1;
        }

        /// <summary>
        /// This method is used to check if there is any LdapGroup is associated to UserGroup
        /// </summary>
        public static bool IsAnyLdapGroupAssociatedToUserGroup(IObjectBroker broker)
        {
            foreach (var dataObject in broker[typeof(UserGroupDataObject)])
            {
                var userGroup = dataObject as UserGroupDataObject;

                // Returns on the first linked group found, without scanning the rest.
                if (!string.IsNullOrWhiteSpace(userGroup.LdapUserGroup))
                    return true;
            }

            return false;
        }
    }
}
