/*
 * Declares what a configuration permissions model offers a tab: the node provider read by the tree
 * builder, three user-management permission flags, per-group allow, deny and query operations on
 * permissioned user groups, and a synchronization step.
 */
using Ixdalin.Vms.Config.UserAccessManagement.ConfigPermissions;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Interfaces
{
    internal interface IConfigPermissionsModel : IUserAccessModel
    {
        ConfigPermissionDtoNodeProvider ConfigPermissionNodeProvider { get; }

        bool HasPermissionConfigureUsers { get; }

        bool HasPermissionConfigureEnterpriseUsers { get; }

        bool HasPermissionConfigureUserGroups { get; }

        void AllowPermissionedUserGroup(UserGroupBaseDataObject permissionedUserGroup);

        void DenyPermissionedUserGroup(UserGroupBaseDataObject permissionedUserGroup);

        bool HasPermissionedUserGroup(UserGroupBaseDataObject permissionedUserGroup);

        void SynchronizePermissionedUserGroups();
    }
}
