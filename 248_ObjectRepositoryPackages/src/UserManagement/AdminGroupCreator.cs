namespace ObjectRepository.Packages.UserManagement
{
  using Ixdalin.Vms.Shared.Cryptography;

  public class AdminGroupCreator
  {
    private const string DefaultAdminUserName = "Admin";

    /// <summary>
    /// Order matters: the group is initialized before its directives are read, added to the root
    /// before the user is created, and gets a user whose password must be changed at first logon.
    /// </summary>
    public static void Create(ObjectBroker broker, UserGroupRootDataObject rootGroup, IHashEngine hashEngine)
    {
      UserGroupAdminDataObject adminGroup = GetAdminGroup(broker);
      Helper.InitUserGroup(broker,
                            Res.UserGroupAdminName,
                            adminGroup);
      UserGroupDirectiveObject adminDirectives = Helper.GetUserGroupDirectives(broker, adminGroup);
      adminDirectives.PTZPriority = 1;
      adminDirectives.AllegiantPriority = 1;
      adminDirectives.UserEvents = true;
      adminDirectives.RestrictVideo = true;
      adminDirectives.UnrestrictVideo = true;
      adminDirectives.SubjectManagement = true;
      adminDirectives.LogbookErasureOfAdditionalData = true;
      adminDirectives.ResetThreatLevel = true;
      adminDirectives.ShareFavoritesAndBookmarks = true;

      // Change 14-06-2011: Because it is configurable if a user group belongs to configuration users show always all nodes
      ConfigPermissionsDirectiveObject configPermissions = Helper.GetConfigPermissionsDirectives(broker, adminGroup);
      // Grants every configuration permission, since admin group membership in configuration users
      // is configurable.
      configPermissions.Initialize(true);

      rootGroup.UserGroups.Add(adminGroup);

      // also create admin user with empty password
      // and set the user must change password at logon flag
      UserDataObject adminUser = Helper.CreateAndAddUser(DefaultAdminUserName, adminGroup, hashEngine, string.Empty);
      // The hash of an empty string is set explicitly because CreateAndAddUser stores an empty
      // hash string when complexity checking is on.
      adminUser.UserProfile.SetPasswordHashString(hashEngine.Hash(string.Empty));
      adminUser.UserProfile.UserMustChangePasswordAtNextLogon = true;
      // Makes sure the default admin account is enabled and usable for its first logon.
      adminUser.UserProfile.ResetAccountEnabledState(true);

      // Initialize application permissions to all true
      ApplicationPermissionsDataObject applicationPermissions = adminGroup.ApplicationPermissions;
      applicationPermissions.Initialize(true, true, true);
    }

    /// <summary>
    /// Checks if the given user can be deleted or not.
    /// </summary>
    /// <param name="user">User that should be checked</param>
    /// <returns>Returns <b>true</b> if the user can be deleted (without break the consistence of the user/group tables)
    /// or <b>false</b> otherwise.</returns>
    public static bool CanUserBeDeleted(UserDataObject user)
    {
      // Refuses deletion of the last member of the admin group; users outside that group, and
      // null, may always be deleted.
      int numberOfAdminUsers;
      bool isUserMemberOfAdminUserGroup = IsUserMemberOfAdminUserGroup(user, out numberOfAdminUsers);

      return isUserMemberOfAdminUserGroup ? (numberOfAdminUsers > 1) : true;
    }

    private static bool IsUserMemberOfAdminUserGroup(UserDataObject user, out int numberOfAdminUsers)
    {
      // Stays -1 when the user is null or not in the admin group.
      numberOfAdminUsers = -1;

      if (user == null)
      {
        return false;
      }

      UserGroupAdminDataObject group = user.UserGroup as UserGroupAdminDataObject;
      if (group == null)
      {
        return false;
      }

      numberOfAdminUsers = group.Users.Count;

      return true;
    }

    /// <summary>
    /// Reuses the existing admin group if the broker holds one, so running Create twice does not
    /// make a second group.
    /// </summary>
    private static UserGroupAdminDataObject GetAdminGroup(ObjectBroker broker)
    {
      UserGroupAdminDataObject adminGroup;

      // get single non deletable user group
      adminGroup = broker[typeof(UserGroupAdminDataObject)].GetFirst() as UserGroupAdminDataObject;

      // check if valid
      if (adminGroup == null)
      {
        adminGroup = new UserGroupAdminDataObject();
      }

      return adminGroup;
    }
  }
}
