using System.Linq;
using Ixdalin.Vms.Shared.Export;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Permissions
{
    /// <summary>
    /// Whether the user may reach recordings of the given time ranges: each range must run
    /// forward, and where the user has a logon schedule, it must be active now.
    /// </summary>
    internal class RangesPermissionsValidator
    {
        private readonly IUserPermissions userPermissions;
        private readonly ISchedule logonSchedule;

        internal RangesPermissionsValidator(IUserPermissions userPermissions, ISchedule logonSchedule)
        {
            this.userPermissions = userPermissions;
            this.logonSchedule = logonSchedule;
        }

        public bool AreRangesAuthorized(DateTimeRangeUtc[] ranges)
        {
            if (logonSchedule != null && logonSchedule.IsActive(System.DateTime.UtcNow) <= 0)
            {
                return false;
            }

            return ranges.All(r => r != null && r.StartTimeUtc <= r.EndTimeUtc);
        }
    }
}
