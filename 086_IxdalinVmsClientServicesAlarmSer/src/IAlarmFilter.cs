/*
 * Defines a yes-or-no predicate, Keep, applied to one alarm item.
 */
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    internal interface IAlarmFilter 
    {
        bool Keep(IAlarmItem alarm);
    }
}
