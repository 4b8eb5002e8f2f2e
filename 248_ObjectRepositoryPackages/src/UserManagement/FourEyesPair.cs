namespace ObjectRepository.Packages.UserManagement
{
  using System;
  using System.Reflection;

  using ObjectRepository.Packages.Core;
  using ObjectRepository.TypeSystem;
  using ObjectRepository.TypeSystem.DataAttributes;

  /// <summary>
  /// Defines a four eye logon combination.
  /// Two users have to provide valid credentials during the logon process to 
  /// pass the security requirements.
  /// Contains two references to user groups.
  /// </summary>
  [AuditTrailClass(DomainCategory.Security, "DeviceType_LogonPair", new ContextType[] { ContextType.UserName }, false)]
  [DataClass(typeof(UserManagementPackage))]
  public class FourEyesPair : CoreDataObject
  {
    // A dual-logon pair of two user groups whose PairId is kept in step with both group
    // references.
    public FourEyesPair()
    {
    }

    [DataMember(Binding.Aggregate)]
    public FourEyesGroupDataObject FourEyesGroup
    {
      get { return (FourEyesGroupDataObject)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    // The UI is unable to select the same user group twice. So the pair id will be unique even if the
    // IDs of the user groups are not unique.
    [DataMember(Binding.Aggregate)]
    [UniqueAttribute(Instant = true)]
    public string PairId
    {
      get { return (string)this[MethodBase.GetCurrentMethod()]; }
      // The setter is internal; PairId is meant to change only through the UserGroup1 and
      // UserGroup2 setters.
      internal set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Calculates the pair ID using the user group IDs. 
    /// It is independent of the order of the groups.
    /// </summary>
    /// <param name="userGroup1">User group 1.</param>
    /// <param name="userGroup2">User group 2.</param>
    /// <returns>The pair id consisting of the user group id <para />The pair id is independent of the order of the passed groups.<para />Empty string when one of the groups is null.</returns>
    public static string CreatePairId(CoreDataUserGroup userGroup1, CoreDataUserGroup userGroup2)
    {
      // Empty until both groups are set, so a half-filled pair gets an empty id.
      if (userGroup1 == null || userGroup2 == null)
      {
        return string.Empty;
      }

      // Sorting the two Guids makes the id order-independent: groups A,B and B,A give the same
      // 72-character string (two 36-character Guids).
      Guid lesser = userGroup1.Id.CompareTo(userGroup2.Id) < 0 ? userGroup1.Id : userGroup2.Id;
      // Uses >= so that for equal Ids, lesser and greater are the same Guid and the id is that
      // Guid twice.
      Guid greater = userGroup2.Id.CompareTo(userGroup1.Id) >= 0 ? userGroup2.Id : userGroup1.Id;

      return lesser.ToString() + greater.ToString();
    }

    /// <summary>
    /// First user group of the <see cref="FourEyesPair"/>.
    /// </summary>
    [AuditTrailMember(DomainType.Complex, "UserGroup1", IncludeMode.Always)]
    [DataMember(Binding.Aggregate)]
    public CoreDataUserGroup UserGroup1
    {
      get { return (CoreDataUserGroup)this[MethodBase.GetCurrentMethod()]; }
      set
      {
        this[MethodBase.GetCurrentMethod()] = value;
        // The value is stored first so the recomputed id sees the new group.
        PairId = CreatePairId(value, UserGroup2);
      }
    }

    /// <summary>
    /// Second user group of the <see cref="FourEyesPair"/>.
    /// </summary>
    [AuditTrailMember(DomainType.Complex, "UserGroup2", IncludeMode.Always)]
    [DataMember(Binding.Aggregate)]
    public CoreDataUserGroup UserGroup2
    {
      get { return (CoreDataUserGroup)this[MethodBase.GetCurrentMethod()]; }
      set
      {
        this[MethodBase.GetCurrentMethod()] = value;
        PairId = CreatePairId(UserGroup1, value);
      }
    }
  }
}
