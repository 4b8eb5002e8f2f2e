using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Common
{
    /// <summary>
    /// Who is logged on to the configuration client: the pages allow editing a group by it (PermissionChecker).
    /// </summary>
    internal class ControlInformationData
    {
        internal ControlInformationData(bool isLoggedOnUserAdmin, UserGroupBaseDataObject currentLoginGroup)
        {
            IsLoggedOnUserAdmin = isLoggedOnUserAdmin;
            CurrentLoginGroup = currentLoginGroup;
        }

        public bool IsLoggedOnUserAdmin { get; private set; }

        public UserGroupBaseDataObject CurrentLoginGroup { get; private set; }
    }
}
