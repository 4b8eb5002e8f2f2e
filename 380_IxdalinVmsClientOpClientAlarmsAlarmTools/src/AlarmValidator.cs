using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmTools
{
    /// <summary>
    /// Checks what the operator's tools may do with an alarm.
    /// </summary>
    public static class AlarmValidator
    {
        /// <summary>
        /// Whether opening the alarm starts an instant playback in one of its cameos (then the playback
        /// disclaimer must be accepted first). The client's alarm item (AlarmItemDescriptor) carries no
        /// cameo settings, so no alarm is known to have one.
        /// </summary>
        public static bool HasInstantPlaybackCameo(IAlarmItem alarm)
        {
            return false;
        }

        /// <summary>
        /// An alarm that nobody handles (the server's Active, which reaches the client as New) with no state change
        /// under way may be accepted (the server's rule).
        /// </summary>
        public static bool CanAcceptSelected(IAlarmItem alarm, IAlarmStateController alarmStateController)
        {
            return alarm.State == AlarmState.New && !alarmStateController.IsPendingStateChange(alarm);
        }

        /// <summary>A new, accepted or in-workflow alarm with no state change under way may be cleared (the server's rule).</summary>
        public static bool CanClearSelected(IAlarmItem alarm, IAlarmStateController alarmStateController)
        {
            return (alarm.State == AlarmState.New || alarm.State == AlarmState.Accepted || alarm.State == AlarmState.Workflow)
                && !alarmStateController.IsPendingStateChange(alarm);
        }
    }
}
