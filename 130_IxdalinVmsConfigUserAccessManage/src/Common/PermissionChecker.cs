using System.Collections;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Types;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.UserAccessManagement.Common
{
    /// <summary>
    /// What the logged-on user may do to the selected user group: its own group's config permissions (the session's
    /// permission group, as the config client's permission service reads it) and which group is selected.
    /// </summary>
    internal static class PermissionChecker
    {
        private const string PermissionGroupId = "PermissionGroupId";

        /// <summary>The group the logged-on user's permissions come from; null without a session.</summary>
        internal static UserGroupBaseDataObject LoginUserGroup()
        {
            Hashtable sessionContext = ServiceProvider.GetObject<ISessionContextAccessor>().GetSessionContext();
            if (sessionContext == null || !sessionContext.ContainsKey(PermissionGroupId))
            {
                return null;
            }

            return ObjectRepositoryAccess.Latest.GetObjectById<UserGroupBaseDataObject>((ObjectId)sessionContext[PermissionGroupId]);
        }

        internal static bool CanLoginUserConfigureUserGroups()
        {
            UserGroupBaseDataObject loginUserGroup = LoginUserGroup();
            if (loginUserGroup == null)
            {
                return false;
            }

            ConfigPermissionsDirectiveObject directive = Helper.GetConfigPermissionsDirectives(ObjectRepositoryAccess.Latest, loginUserGroup);
            return directive != null && directive.ConfigureUserGroups;
        }

        internal static bool IsAdminGroupSelected(ISelectionAccessor selectionAccessor)
        {
            return selectionAccessor.SelectedGroup is UserGroupAdminDataObject;
        }

        internal static bool IsLoginUserGroupSelected(ISelectionAccessor selectionAccessor, UserGroupBaseDataObject currentLoginGroup)
        {
            return selectionAccessor.SelectedGroup != null && selectionAccessor.SelectedGroup.Equals(currentLoginGroup);
        }
    }
}
