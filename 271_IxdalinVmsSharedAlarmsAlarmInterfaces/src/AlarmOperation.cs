namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// What was done to an alarm, as written to the alarm log.
    /// </summary>
    public enum AlarmOperation
    {
        Create,
        Raise,
        Accept,
        StartWorkFlow,
        Clear
    }
}
