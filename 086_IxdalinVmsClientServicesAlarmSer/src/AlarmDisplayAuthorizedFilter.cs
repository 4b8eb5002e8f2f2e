using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    ///  Alarm Filter that is matched only if alarm display is allowed for user.
    /// </summary>
    internal class AlarmDisplayAuthorizedFilter : IAlarmFilter
    {
        private readonly IUserPermissions userPermissions;

        internal AlarmDisplayAuthorizedFilter(IUserPermissions userPermissions)
        {
            this.userPermissions = userPermissions;
        }

        bool IAlarmFilter.Keep(IAlarmItem alarm)
        {
            // The alarm itself is ignored: either every alarm passes or none does, depending on
            // the user's display permission.
            return userPermissions.AlarmDisplay;
        }
    }
}
