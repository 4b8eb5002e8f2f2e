/*
 * Builds and initializes user groups and their users inside an object broker. InitUserGroup gives
 * a group its name, the broker's always-on schedule as logon schedule, the default monitor layout,
 * PowerViewer video directives where that configuration applies, decoder authorizations for the
 * admin group only, and a grant for each event type in the broker. CreateAndAddUser creates a user
 * whose initial password hash depends on the group's complexity-check flag and links user and
 * group both ways. GetDirectives finds a group's directive object first in its own list, then in
 * the broker by Target.
 */
using System.Linq;

using Ixdalin.Vms.Shared.Cryptography;

using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.UserManagement
{
  public class Helper
  {
    public static DefaultAlwaysScheduleDataObject GetAlwaysSchedule(ObjectBroker broker)
    {
      // The as cast yields null when the first object returned is not a
      // DefaultAlwaysScheduleDataObject, and that null is returned unchanged.
      DefaultAlwaysScheduleDataObject schedule = broker[typeof(DefaultAlwaysScheduleDataObject)].GetFirst() as DefaultAlwaysScheduleDataObject;
      return schedule;
    }

    /// <summary>
    /// Initialization of a user data object. The new user will be added to the specified user group.
    /// </summary>
    /// <param name="loginName">Logon name of the user</param>
    /// <param name="userGroup">User group, to which the created user will be be added.</param>
    /// <param name="hashEngine">The <see cref="IHashEngine" /> used to hash the password.</param>
    /// <param name="password">The password.</param>
    /// <returns>Initialized user data object.</returns>
    public static UserDataObject CreateAndAddUser(string loginName, UserGroupDataObject userGroup, IHashEngine hashEngine, string password)
    {
      UserDataObject userdataObject = new UserDataObject();

      // With the group's complexity check on, the stored hash is empty and password is ignored;
      // the second Initialize argument is the negation of that same flag.
      string initialPasswordHashString = GetInitialPasswordHashString(hashEngine, password, userGroup.SecuritySettings.PasswordComplexityCheckEnabled);
      userdataObject.Initialize(userGroup.UserProfile, initialPasswordHashString, !userGroup.SecuritySettings.PasswordComplexityCheckEnabled);

      userdataObject.LoginName = loginName;
      userdataObject.UserGroup = userGroup;
      // The user is linked both ways, through UserGroup and through userGroup.Users; a null
      // userGroup throws earlier, at the SecuritySettings read, before any link exists.
      userGroup.Users.Add(userdataObject);
      return userdataObject;
    }

    public static string GetInitialPasswordHashString(IHashEngine hashEngine, string password, bool groupPasswordComplexityCheckEnabled)
    {
      if (groupPasswordComplexityCheckEnabled)
      {
        // No hash of password is computed on this branch.
        return string.Empty;
      }
      else
      {
        return hashEngine.Hash(password);
      }
    }

    public static void InitUserGroup(ObjectBroker broker, string groupName, UserGroupBaseDataObject group)
    {
      // A null group or broker makes the call a silent no-op.
      if ((group == null) || (broker == null))
      {
        return;
      }

      group.Initialize(broker);
      group.InternalName = groupName;
      group.LogonTaskSchedule = GetAlwaysSchedule(broker);

      // The standard layout is applied first; for a PowerViewer configuration the four monitor
      // names are then assigned again, here to the same values.
      SetDefaultLayout(group.MonitorSetup);

      if (PowerViewerInformationProvider.IsPowerViewerConfiguration(broker))
      {
        SetDefaultMonitorsForPowerViewer(group.MonitorSetup);
        // OfType skips directive objects of other types, so only UserGroupDirectiveObject entries
        // in the group's own list get both video flags set.
        foreach (UserGroupDirectiveObject directive in group.DirectiveObjects.OfType<UserGroupDirectiveObject>())
        {
          directive.RestrictVideo = true;
          directive.UnrestrictVideo = true;
        }
      }

      AuthorizeDecoderChannels(broker, group);

      // Grants each EventTypeDataObject present in the broker at this moment; event types added
      // afterwards are not covered by this call.
      foreach (EventTypeDataObject eventTypeDataObject in broker[typeof(EventTypeDataObject)])
      {
        group.EventPermissions.Grant(eventTypeDataObject);
      }
    }

    /// <summary>
    /// The exact type check means only UserGroupAdminDataObject itself matches, not subclasses;
    /// each decoder channel in the broker is authorized unless HasAuthorization already reports it.
    /// </summary>
    private static void AuthorizeDecoderChannels(ObjectBroker broker, UserGroupBaseDataObject userGroup)
    {
      // DINT01772027
      // Since the decoder's are authorized in the UI, we should not add authorization to UserGroup1 and UserGroup2
      // of type UserGroupPredefinedDataObject.
      if (userGroup.GetType() == typeof(UserGroupAdminDataObject))
      {
        foreach (DecoderChannelDataObject channel in broker[typeof(DecoderChannelDataObject)])
        {
          if (!userGroup.HasAuthorization(channel))
          {
            userGroup.AddAuthorization(channel);
          }
        }
      }
    }

    public static void SetDefaultMonitorsForPowerViewer(MonitorSetupDataObject monitorSetupDataObject)
    {
      monitorSetupDataObject.Monitor1 = "Control";
      monitorSetupDataObject.Monitor2 = "CameospaceLive";
      monitorSetupDataObject.Monitor3 = "CameospaceQuad";
      monitorSetupDataObject.Monitor4 = "CameospaceQuad";
    }

    public static void SetDefaultLayout(MonitorSetupDataObject monitorSetup)
    {
      monitorSetup.Monitor1 = "Control";
      monitorSetup.Monitor2 = "CameospaceLive";
      monitorSetup.Monitor3 = "CameospaceQuad";
      monitorSetup.Monitor4 = "CameospaceQuad";
      // Control and alarm views both go to monitor 1, and every monitor and playback view is
      // capped at two cameo rows.
      monitorSetup.ControlMonitorNr = 1;
      monitorSetup.AlarmMonitorNr = 1;
      monitorSetup.Monitor1MaxCameoRows = 2;
      monitorSetup.Monitor2MaxCameoRows = 2;
      monitorSetup.Monitor3MaxCameoRows = 2;
      monitorSetup.Monitor4MaxCameoRows = 2;
      monitorSetup.MaxPlaybackCameoRows = 2;
    }

    public static UserGroupDirectiveObject GetUserGroupDirectives(IObjectBroker broker, UserGroupBaseDataObject group)
    {
      return GetDirectives<UserGroupDirectiveObject>(broker, group);
    }

    public static ConfigPermissionsDirectiveObject GetConfigPermissionsDirectives(IObjectBroker broker, UserGroupBaseDataObject group)
    {
      return GetDirectives<ConfigPermissionsDirectiveObject>(broker, group);
    }

    /// <summary>
    /// Returns null for a null group. Otherwise the first entry in the group's own directive list
    /// that is a T (or subtype) wins; only when none is found is the broker queried for a T whose
    /// Target is this group.
    /// </summary>
    private static T GetDirectives<T>(IObjectBroker broker, UserGroupBaseDataObject group) where T : DirectiveObject
    {
      if (group == null)
      {
        return null;
      }
      foreach (DirectiveObject dir in group.DirectiveObjects)
      {
        T result = dir as T;
        if (result != null)
        {
          return result;
        }
      }

      return broker[typeof(T)].Filter("Target", group).GetFirst<T>();
    }
  }
}
