/*
 * Defines a receiver that takes a batch of alarm items in a single OnAlarm call.
 */
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    internal interface IAlarmProcessor
    {
        void OnAlarm(IEnumerable<IAlarmItem> alarm);
    }
}
