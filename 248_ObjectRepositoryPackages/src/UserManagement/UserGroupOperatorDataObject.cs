/*
 * Predefined user group type whose configuration capabilities are fixed at All, whatever the
 * group's stored state.
 */
namespace ObjectRepository.Packages.UserManagement
{
  using ObjectRepository.TypeSystem;

  [DataClass(typeof(UserManagementPackage))]
  public class UserGroupOperatorDataObject : UserGroupPredefinedDataObject
  {
    public UserGroupOperatorDataObject()
    {
    }

    public override UserGroupConfigurationCapabilities ConfigurationCapabilities
    {
      get
      {
        return UserGroupConfigurationCapabilities.All;
      }
    }
  }
}
