namespace Ixdalin.Vms.Shared.UserService.Objects
{
    /// <summary>
    /// How the operator client shows alarms: one row per alarm, or only the top alarm.
    /// </summary>
    public enum AlarmDisplayMode
    {
        SimpleAlarms,
        ToplineAlarms
    }
}
