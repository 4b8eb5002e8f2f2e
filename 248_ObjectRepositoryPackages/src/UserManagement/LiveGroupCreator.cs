/*
 * Sets up the live user group: reuses the broker's first UserGroupLiveDataObject or makes a new
 * one, runs the shared Helper initialization, narrows its directives to live use, adds it under
 * the root group and creates its default user with an empty password.
 */
namespace ObjectRepository.Packages.UserManagement
{
  using Ixdalin.Vms.Shared.Cryptography;

  public class LiveGroupCreator
  {
    public static void Create(ObjectBroker broker, UserGroupRootDataObject rootGroup, IHashEngine hashEngine)
    {
      UserGroupLiveDataObject liveGroup = GetLiveGroup(broker);
      Helper.InitUserGroup(broker,
                            Res.UserGroupLiveName,
                            liveGroup);

      InitDirectives(broker, liveGroup);

      rootGroup.UserGroups.Add(liveGroup);

      // Whether the empty password is hashed at all depends on the group's complexity-check flag,
      // as decided in Helper.GetInitialPasswordHashString.
      Helper.CreateAndAddUser(Res.UserLiveName, liveGroup, hashEngine, string.Empty);
    }

    private static UserGroupLiveDataObject GetLiveGroup(ObjectBroker broker)
    {
      UserGroupLiveDataObject liveGroup;

      // get single non deletable user group
      liveGroup = broker[typeof(UserGroupLiveDataObject)].GetFirst() as UserGroupLiveDataObject;

      // check if valid
      if (liveGroup == null)
      {
        // A new group is made only when the broker returns no live group.
        liveGroup = new UserGroupLiveDataObject();
      }

      return liveGroup;
    }

    private static void InitDirectives(ObjectBroker broker, UserGroupLiveDataObject liveGroup)
    {
      UserGroupDirectiveObject liveGroupDirectives = Helper.GetUserGroupDirectives(broker, liveGroup);
      // When no directive object is found, this step is skipped and the group keeps the directive
      // values InitUserGroup left.
      if (liveGroupDirectives != null)
      {
        liveGroupDirectives.Playback = false;
        liveGroupDirectives.DeleteVideo = false;
        liveGroupDirectives.ExportVideo = false;
        liveGroupDirectives.ProtectVideo = false;
        liveGroupDirectives.UnprotectVideo = false;
        liveGroupDirectives.VideoAccess = false;
        liveGroupDirectives.UserEvents = true;
      }
    }
  }
}
