/*
 * Stores a user group's password and account lockout policy as repository data members, most
 * numeric limits paired with an Enabled flag that switches them on or off. Each property reads and
 * writes through the inherited indexer keyed by the running accessor's MethodBase. The constructor
 * assigns nothing; Initialize writes the full default set.
 */
using System.Reflection;

using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserManagement
{
  [DataClass(typeof(UserManagementPackage))]
  public class SecuritySettingsDataObject : DataObject
  {
    public SecuritySettingsDataObject()
    {
    }

    /// <summary>
    /// Defaults: complexity check, minimum length 10, lockout threshold 10, lockout duration 15
    /// minutes and counter reset 15 minutes are all enabled; maximum age 90 days and history
    /// capacity 10 are stored but disabled; OfflineClientDisabled is false and the obsolete
    /// OfflineModeAllowed is true.
    /// </summary>
    public void Initialize()
    {
      PasswordComplexityCheckEnabled = true;

      MinimumPasswordLengthEnabled = true;
      MinimumPasswordLength = 10;

      AccountLockoutThresholdEnabled = true;
      AccountLockoutThreshold = 10;

      AccountLockoutDurationEnabled = true;
      AccountLockoutDurationInMinutes = 15;

      AccountLockoutCounterResetTimeSpanEnabled = true;
      AccountLockoutCounterResetTimeSpanInMinutes = 15;

      // The limit is written even while its check is off, so turning the flag on later yields 90
      // days without another assignment.
      MaximumPasswordAgeCheckEnabled = false;
      MaximumPasswordAgeInDays = 90;

      PasswordHistoryEnabled = false;
      PasswordHistoryCapacity = 10;

      OfflineClientDisabled = false;
      OfflineModeAllowed = true;
    }

    [DataMember]
    public bool PasswordComplexityCheckEnabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool MinimumPasswordLengthEnabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public short MinimumPasswordLength
    {
      // The cast unboxes, so the stored value must be a boxed short; a boxed int would throw
      // InvalidCastException, and values above 32767 cannot be held.
      get { return (short)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool MaximumPasswordAgeCheckEnabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public short MaximumPasswordAgeInDays
    {
      get { return (short)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool PasswordHistoryEnabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public short PasswordHistoryCapacity
    {
      get { return (short)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool AccountLockoutThresholdEnabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public short AccountLockoutThreshold
    {
      get { return (short)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool AccountLockoutDurationEnabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public short AccountLockoutDurationInMinutes
    {
      // Minutes as short, so the longest representable duration is 32767 minutes.
      get { return (short)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public short AccountLockoutCounterResetTimeSpanInMinutes
    {
      get { return (short)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool AccountLockoutCounterResetTimeSpanEnabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public bool OfflineClientDisabled
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Marked obsolete in its DataMember attribute, yet Initialize still writes it.
    /// </summary>
    [DataMember(IsObsolete = true)]
    public bool OfflineModeAllowed
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }
  }
}
