using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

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
    }
}
