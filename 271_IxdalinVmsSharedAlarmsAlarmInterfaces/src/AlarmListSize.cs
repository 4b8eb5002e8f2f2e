namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// The configured maximum number of alarms in the server's alarm list.
    /// </summary>
    public class AlarmListSize
    {
        public AlarmListSize(int maxAlarmsInList)
        {
            MaxAlarmsInList = maxAlarmsInList;
        }

        public int MaxAlarmsInList { get; }
    }
}
