namespace ObjectRepository.Packages.UserManagement {
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Reflection;
  using ObjectRepository.Packages.Core;
  using ObjectRepository.TypeSystem;
  using ObjectRepository.TypeSystem.DataAttributes;

  /// <summary>
  /// Defines the type-safe wrapper for the userdata
  /// </summary>
  [DataClass(typeof (UserManagementPackage))]
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_User", new[] { ContextType.Project }, false)]
  public class UserDataObject : CoreDataUser
  {
    /// <summary>
    /// Default constructor used for TypeCreatorRoutines
    /// </summary>
    public UserDataObject()
    {
    }

    /// <summary>
    /// Initializes the user object
    /// </summary>
    /// <param name="profile">profile that is applied to the user</param>
    /// <param name="passwordHashString">password hash string which is to be set on the new user object</param>
    /// <param name="accountEnabledState">if true (default) the user account is enabled</param>
    public void Initialize(UserProfileDataObject profile, string passwordHashString, bool accountEnabledState)
    {
      // The profile is cloned so that changes to this user never alter the template profile that
      // was passed in.
      UserProfile = (UserProfileDataObject) DataObject.Clone(profile);
      UserProfile.SetPasswordHashString(passwordHashString);
      UserProfile.UseComplexPassword = true;
      UserProfile.ResetAccountEnabledState(accountEnabledState);
      // A new user must change the password at the first logon, and complex passwords are always
      // switched on regardless of the template.
      UserProfile.UserMustChangePasswordAtNextLogon = true;
      // Profile data is reset after the template has been copied, so per-user data from the
      // template is not carried over.
      UserProfile.ResetProfileData();
      Description = string.Empty;
      FullName = string.Empty;
    }

    /// <summary>
    /// Gets or sets a value describing the account.
    /// </summary>
    [AuditTrailMember(DomainType.IgnoreMember, "UserDescription", IncludeMode.Always)]
    [DataMember]
    public string Description
    {
      get { return (string)this[MethodBase.GetCurrentMethod()]; } 
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the full name of the user
    /// </summary>
    [AuditTrailMember(DomainType.IgnoreMember, "FullName", IncludeMode.Always)]
    [DataMember]
    public string FullName
    {
      get { return (string)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the profile object  that has been associated with the user
    /// </summary>
    [DataMember]
    public UserProfileDataObject UserProfile
    {
      get { return (UserProfileDataObject)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }
    
    /// <summary>
    /// Gets a value indicating whether the account is enabled.
    /// </summary>
    public bool IsAccountEnabled
    {
      get
      {
        // The account counts as enabled only while the disabled-until time equals
        // DateTime.MinValue. Any other value, past or future, reads as disabled.
        return UserProfile.AccountDisabledUntilUtcTime == DateTime.MinValue;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the password should be checked for an unsafe pattern.
    /// </summary>
    public bool IsPasswordComplexityEnabled
    {
      get
      {
        // Returns false when the user's group is not a UserGroupDataObject, for example another
        // group type or null.
        var userGroup = UserGroup as UserGroupDataObject;
        return userGroup != null && userGroup.SecuritySettings.PasswordComplexityCheckEnabled;
      }
    }
  }
}
