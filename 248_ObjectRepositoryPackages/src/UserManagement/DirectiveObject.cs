/*
 * Base for directive objects bound to one target object; Helper looks directives up in the broker
 * by filtering on the "Target" member name.
 */
namespace ObjectRepository.Packages.UserManagement
{
  using System.Reflection;

  using ObjectRepository.TypeSystem;

  [DataClass(typeof(UserManagementPackage))]
  public class DirectiveObject : DataObject
  {
    [DataMember(Binding.Aggregate, StorageMode = StorageMode.Synch)]
    public DataObject Target
    {
      get { return (DataObject)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }
  }
}
