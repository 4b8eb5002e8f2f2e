/*
 * Defines a membership contract for alarm items: an ownership test, add and remove.
 */
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    internal interface IAlarmTracker
    {
        bool InChargeOf(IAlarmItem alarm);
        void Add(IAlarmItem alarm);
        void Remove(IAlarmItem alarm);
    }
}
