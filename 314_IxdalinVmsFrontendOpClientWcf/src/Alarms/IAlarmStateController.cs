using System;
using System.Threading.Tasks;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms
{
    /// <summary>
    /// Changes the state of an alarm on its server (accept, unaccept, clear).
    /// </summary>
    public interface IAlarmStateController
    {
        Task<ChangeStateResult> TryChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState);

        Task<ChangeStateResult> ChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState);

        void ResetAlarmStates();

        bool TryResetAlarmStates(Guid serverId, TimeSpan timeout);

        bool IsPendingStateChange(IAlarmItem alarm);
    }
}
