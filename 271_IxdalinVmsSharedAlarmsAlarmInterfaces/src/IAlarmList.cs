namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// The list of open alarms, to which new (or reloaded) alarms are added.
    /// </summary>
    public interface IAlarmList
    {
        void Add(IAlarm alarm);
    }
}
