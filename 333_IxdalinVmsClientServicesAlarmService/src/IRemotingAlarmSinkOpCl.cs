using System.Collections.Generic;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmService
{
    /// <summary>
    /// Takes the batches of alarms that the central servers send.
    /// </summary>
    public interface IRemotingAlarmSinkOpCl
    {
        void OnAlarm(IEnumerable<IAlarmItem> alarms);
    }
}
