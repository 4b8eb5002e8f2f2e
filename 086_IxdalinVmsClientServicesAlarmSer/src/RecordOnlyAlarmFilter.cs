using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    /// Filter to remove alarm records.
    /// Alarm records shall not be forwarded with the alarm list process.
    /// </summary>
    internal class RecordOnlyAlarmFilter : IAlarmFilter
    {
        /// <summary>
        /// Decide if a alarm record shall be kept
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns>'true' if the alarm is not an alarm record.</returns>
        public bool Keep(IAlarmItem alarm)
        {
            // Record-only alarms are dropped here so they never reach later processors in the
            // chain.
            return !alarm.Descriptor.IsRecordOnly;
        }
    }
}
