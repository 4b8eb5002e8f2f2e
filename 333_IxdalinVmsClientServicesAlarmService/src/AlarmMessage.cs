using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmService
{
    /// <summary>
    /// Published on the mediator for each alarm the alarm service takes in.
    /// </summary>
    public class AlarmMessage
    {
        public AlarmMessage(IAlarmItem alarm)
        {
            Alarm = alarm;
        }

        public IAlarmItem Alarm { get; private set; }
    }
}
