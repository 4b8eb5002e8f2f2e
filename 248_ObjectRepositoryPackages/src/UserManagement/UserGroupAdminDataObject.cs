namespace ObjectRepository.Packages.UserManagement {
  using ObjectRepository.Packages.Core;

  /// <summary>
  /// Defines the user group type that represents the predefined system admins group.
  /// </summary>
  [ObjectRepository.TypeSystem.DataClass(typeof(UserManagementPackage))]
  public class UserGroupAdminDataObject : UserGroupPredefinedDataObject
  {
    /// <summary>
    /// Default constructor used for TypeCreatorRoutines
    /// </summary>
    public UserGroupAdminDataObject()
    {
    }
  }
}
