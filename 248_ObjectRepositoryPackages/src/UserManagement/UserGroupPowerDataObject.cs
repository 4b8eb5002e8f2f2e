using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using ObjectRepository.Services;
using ObjectRepository.Contracts.DataClasses;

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
