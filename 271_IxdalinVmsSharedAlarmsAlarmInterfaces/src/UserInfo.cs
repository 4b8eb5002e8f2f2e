using System;

namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// The user (and the user's group) on whose behalf an alarm is changed; written to the alarm log.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public UserInfo(string userName, string userGroup)
        {
            UserName = userName;
            UserGroup = userGroup;
        }

        public string UserName { get; }

        public string UserGroup { get; }
    }
}
