using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Interfaces
{
    /// <summary>
    /// Checks a user group name typed into the add dialogs; a rejected name keeps the dialog open.
    /// </summary>
    internal interface IUserGroupValidator
    {
        bool ValidateUserGroupName(string userGroupName);

        /// <summary>Checks a new key and its confirmation against the group's security settings; silent shows no message.</summary>
        bool ValidateUserGroupPasswords(string password, string confirmPassword, SecuritySettingsDataObject securitySettings, byte[] oldPasswordHash, bool silent);
    }
}
