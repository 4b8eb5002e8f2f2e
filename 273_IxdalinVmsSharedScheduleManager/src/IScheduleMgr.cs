using System;

namespace Ixdalin.Vms.Shared.ScheduleManagerService
{
    /// <summary>
    /// Gives the configured schedules by their data object id.
    /// </summary>
    public interface IScheduleMgr
    {
        /// <summary>
        /// The schedule with the given id, or null if there is none.
        /// </summary>
        ISchedule GetSchedule(Guid scheduleId);

        /// <summary>
        /// The recording schedule with the given id, or null if there is none.
        /// </summary>
        ISchedule GetRecordingSchedule(Guid scheduleId);

        bool TryGetSchedule(Guid scheduleId, out ISchedule schedule);
    }
}
