using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmService
{
    /// <summary>
    /// The operator client's alarm service: its current alarms, looked up by id.
    /// </summary>
    public interface IAlarmService : IAlarmProviderOpCl
    {
        IAlarmItem this[InstanceId alarmId] { get; }

        IAlarmItem GetAlarm(InstanceId id);

        bool IsAutoPopupAlarm(IAlarmItem alarm);
    }
}
