using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// This class implements the root user group of the UserManagement package.
    /// </summary>
    [DataClass(typeof(UserManagementPackage))]
    public class UserGroupRootDataObject : CoreDataRootUserGroup
    {
    }
}
