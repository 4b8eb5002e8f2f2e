using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
    /// <summary> A default user group. </summary>
    [DataClass(typeof(UserManagementPackage))]
    public class UserGroupLiveDataObject : UserGroupPredefinedDataObject
    {
    }
}
