using ObjectRepository.Types;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
    /// <summary>
    /// UserGroupPowerDataObject is a subclass of UserGroupPredefinedDataObject.
    /// </summary>
    [DataClass(typeof(UserManagementPackage))]
    public class UserGroupPowerDataObject : UserGroupPredefinedDataObject
    {
    }
}
