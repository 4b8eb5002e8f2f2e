namespace Ixdalin.Vms.Shared.Alarms.AlarmInterfaces
{
    /// <summary>
    /// Changes the state of an alarm in the alarm list.
    /// </summary>
    public interface IAlarmStateChangeService
    {
        ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState);

        /// <summary>
        /// As <see cref="TryChangeState(IAlarm, AlarmState)"/>, logged with the given user; null
        /// means the current user.
        /// </summary>
        ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState, UserInfo userInfo);
    }
}
