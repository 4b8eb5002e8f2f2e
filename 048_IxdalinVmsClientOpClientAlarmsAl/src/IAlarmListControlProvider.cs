/*
 * Gives access to one alarm list control through a read-only property.
 */
namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal interface IAlarmListControlProvider
    {
        IAlarmListControl AlarmListControl { get; }
    }
}
