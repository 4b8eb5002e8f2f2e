using System;

namespace Ixdalin.Vms.Shared.ScheduleManagerService
{
    /// <summary>
    /// A configured (recording or task) schedule.
    /// </summary>
    public interface ISchedule
    {
        /// <summary>
        /// Greater than 0 when the schedule is active at the given UTC time, 0 otherwise.
        /// </summary>
        int IsActive(DateTime timeUtc);
    }
}
