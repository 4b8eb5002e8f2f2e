namespace ObjectRepository.Packages.UserManagement
{
  using System.Reflection;

  using ObjectRepository.TypeSystem;
  using ObjectRepository.TypeSystem.DataAttributes;

  /// <summary>
  /// Contains a list of four eyes pairs.
  /// </summary>
  [AuditTrailClass(DomainCategory.Security, "DeviceType_FourEyesUserGroup")]
  [DataClass(typeof(UserManagementPackage))]
  public class FourEyesGroupDataObject : UserGroupBaseDataObject
  {
    /// <summary>
    /// A user group whose Pairs list holds the dual-logon combinations.
    /// </summary>
    public FourEyesGroupDataObject()
    {
    }

    /// <summary>
    /// Contains a list of four eyes pairs. Each pair can contain two user groups.
    /// </summary>
    [DataMember(typeof(FourEyesPair), Binding.Composite)]
    public IValueList Pairs
    {
      get { return (ValueList)this[MethodBase.GetCurrentMethod()]; }
    }
  }
}
