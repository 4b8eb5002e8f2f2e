using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using log4net;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    /// <summary>
    /// Decides which states an alarm may go to from one current state. AlarmList keeps one verifier
    /// per current state (Active, Accepted, Workflow, Cleared).
    /// </summary>
    internal abstract class AbstractStateTransitionVerifier
    {
        protected readonly AlarmList AlarmList;
        protected readonly ILog Logger;

        protected AbstractStateTransitionVerifier(AlarmList alarmList, ILog logger)
        {
            AlarmList = alarmList;
            Logger = logger;
        }

        public ChangeStateResult IsStateChangeAllowed(IAlarm alarm, AlarmState requestedState)
        {
            if (IsAllowed(alarm, requestedState))
            {
                return ChangeStateResult.Success;
            }

            Logger.DebugFormat("State transition {0} -> {1} is not allowed for alarm {2}", alarm.State, requestedState, alarm.Id);
            return ChangeStateResult.TransitionFailure;
        }

        protected abstract bool IsAllowed(IAlarm alarm, AlarmState requestedState);
    }

    /// <summary>
    /// An active alarm may be accepted by an operator or cleared (e.g. automatically).
    /// </summary>
    internal class ActiveStateTransitionVerifier : AbstractStateTransitionVerifier
    {
        public ActiveStateTransitionVerifier(AlarmList alarmList, ILog logger) : base(alarmList, logger)
        {
        }

        protected override bool IsAllowed(IAlarm alarm, AlarmState requestedState)
        {
            return requestedState == AlarmState.Accepted || requestedState == AlarmState.Cleared;
        }
    }

    /// <summary>
    /// An accepted alarm may be given back (Active), go into its workflow, or be cleared; an alarm
    /// whose setting forces the workflow is cleared only from the workflow. Accepting it again fails,
    /// so a second operator cannot take over an accepted alarm.
    /// </summary>
    internal class AcceptedStateTransitionVerifier : AbstractStateTransitionVerifier
    {
        public AcceptedStateTransitionVerifier(AlarmList alarmList, ILog logger) : base(alarmList, logger)
        {
        }

        protected override bool IsAllowed(IAlarm alarm, AlarmState requestedState)
        {
            switch (requestedState)
            {
                case AlarmState.Active:
                case AlarmState.Workflow:
                    return true;
                case AlarmState.Cleared:
                    return alarm.AlarmSettingItem == null || !alarm.AlarmSettingItem.ForceWorkflow;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// An alarm in its workflow may be given back (Active) or cleared.
    /// </summary>
    internal class WorkflowStateTransitionVerifier : AbstractStateTransitionVerifier
    {
        public WorkflowStateTransitionVerifier(AlarmList alarmList, ILog logger) : base(alarmList, logger)
        {
        }

        protected override bool IsAllowed(IAlarm alarm, AlarmState requestedState)
        {
            return requestedState == AlarmState.Active || requestedState == AlarmState.Cleared;
        }
    }

    /// <summary>
    /// A cleared alarm is final.
    /// </summary>
    internal class ClearedStateTransitionVerifier : AbstractStateTransitionVerifier
    {
        public ClearedStateTransitionVerifier(AlarmList alarmList, ILog logger) : base(alarmList, logger)
        {
        }

        protected override bool IsAllowed(IAlarm alarm, AlarmState requestedState)
        {
            return false;
        }
    }
}
