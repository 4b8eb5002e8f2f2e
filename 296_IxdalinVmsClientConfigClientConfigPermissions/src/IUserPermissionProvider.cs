using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions
{
    /// <summary>
    /// Gap fill: gives the user group of the signed-in user and the config permissions directive
    /// that applies to it (null when there is none).
    /// </summary>
    public interface IUserPermissionProvider
    {
        UserGroupBaseDataObject RetrieveUserGroupDataObject();

        ConfigPermissionsDirectiveObject RetrieveConfigPermissionsDirectiveObject();
    }
}
