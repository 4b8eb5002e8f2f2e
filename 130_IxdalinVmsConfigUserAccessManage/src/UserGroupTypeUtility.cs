/*
 * Chooses the localized title text for creating a new user group, from the group's type and
 * whether isFourEyesGroup is set. Both methods use the same switch. Local and Server pick a
 * dual-authorization or plain resource string, Remote always gets its plain string, and other
 * values throw.
 */
using System;
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    internal class UserGroupTypeUtility
    {
        internal static string DialogTitleNewUserGroup(UserGroupType userGroupType, bool isFourEyesGroup)
        {
            switch (userGroupType)
            {
                case UserGroupType.Local:
                    return isFourEyesGroup ? Resources.Resources.NEW_DUALAUTHORIZATIONGROUP_LOCAL_DIALOGBOXTITLE : Resources.Resources.NEW_USERGROUP_LOCAL_DIALOGBOXTITLE;
                // Server groups map to the MULTISITE resource strings, not ones named after
                // Server.
                case UserGroupType.Server:
                    return isFourEyesGroup ? Resources.Resources.NEW_DUALAUTHORIZATIONGROUP_MULTISITE_DIALOGBOXTITLE : Resources.Resources.NEW_USERGROUP_MULTISITE_DIALOGBOXTITLE;
                case UserGroupType.Remote:
                    // Remote has no dual-authorization string, so the flag is ignored; (Remote,
                    // true) still returns the plain remote title.
                    return Resources.Resources.NEW_USERGROUP_REMOTE_DIALOGBOXTITLE;
                default:
                    // An undefined enum value, such as a cast integer, throws instead of returning
                    // a null title.
                    throw new ArgumentOutOfRangeException("userGroupType");
            }
        }

        internal static string GroupBoxTitleNewUserGroup(UserGroupType userGroupType, bool isFourEyesGroup)
        {
            switch (userGroupType)
            {
                case UserGroupType.Local:
                    return isFourEyesGroup ? Resources.Resources.NEW_DUALAUTHORIZATIONGROUP_LOCAL_GROUPBOXTITLE : Resources.Resources.NEW_USERGROUP_LOCAL_GROUPBOXTITLE;
                case UserGroupType.Server:
                    return isFourEyesGroup ? Resources.Resources.NEW_DUALAUTHORIZATIONGROUP_MULTISITE_GROUPBOXTITLE : Resources.Resources.NEW_USERGROUP_MULTISITE_GROUPBOXTITLE;
                // The group-box title follows the same Remote rule as the dialog title above.
                case UserGroupType.Remote:
                    return Resources.Resources.NEW_USERGROUP_REMOTE_GROUPBOXTITLE;
                default:
                    throw new ArgumentOutOfRangeException("userGroupType");
            }
        }
    }
}
