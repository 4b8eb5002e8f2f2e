/*
 * Wraps a server-side alarm state controller and keeps the alarm tracker in step with the requests
 * this client makes. Before a request to move an alarm to Accepted or Unaccepted is forwarded, the
 * alarm is registered with the tracker, and that registration is undone when the server does not
 * report success. Reset and pending-state queries are passed straight through, and non-critical
 * exceptions from resets are logged and turned into a failure result.
 */
namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
    using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;

    using log4net;

    class ClientAlarmStateChangeService : IAlarmStateController
    {
        private readonly IAlarmStateController serverChangeService;

        private readonly IAlarmTracker alarmTracker;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ClientAlarmStateChangeService));

        public ClientAlarmStateChangeService(IAlarmStateController serverChangeService, IAlarmTracker alarmTracker)
        {
            ArgumentGuard.VerifyNullObject(serverChangeService, "serverChangeService");

            this.serverChangeService = serverChangeService;
            this.alarmTracker = alarmTracker;
        }

        public async Task<ChangeStateResult> TryChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState)
        {
            // True only while a registration made by this call may still need undoing if the
            // server call throws.
            var registered = false;
            try
            {
                Logger.DebugFormat("TryChangeState alarm '{0}' with current state {1} to requested state {2}", alarmToChange, alarmToChange.State, requestedState);

                HandleInChargeOf(alarmToChange, requestedState);
                registered = InChargeOf(requestedState);

                var result = await serverChangeService.TryChangeStateAsync(alarmToChange, requestedState);
                // Cleared once the server has answered, so the catch block cannot undo the
                // registration a second time after the result check below.
                registered = false;

                if ((result != ChangeStateResult.Success) && InChargeOf(requestedState))
                {
                    alarmTracker.Remove(alarmToChange);                
                }

                Logger.DebugFormat("Result for alarm {0}: {1}", alarmToChange, result);

                return result;
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                // Exceptions that IsCritical flags are not caught here and reach the caller; all
                // others end as a Failure result after the registration is undone.
                if (registered)
                {
                    alarmTracker.Remove(alarmToChange);
                }

                Logger.WarnFormat("Exception on TryChangeAlarm for alarm {0}: {1}", alarmToChange, ex);
                Logger.ErrorFormat("StackTrace:\n{0}\nTargetSite: {1}\nSource: {2}", ex.StackTrace, ex.TargetSite, ex.Source);

                return ChangeStateResult.Failure;
            }
            
        }

        /// <summary>
        /// Unlike TryChangeStateAsync, this method lets exceptions from the server call reach the
        /// caller.
        /// </summary>
        public async Task<ChangeStateResult> ChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState)
        {
            var result = ChangeStateResult.Failure;
            try
            {
                Logger.DebugFormat("TryChangeState alarm '{0}' with current state {1} to requested state {2}", alarmToChange, alarmToChange.State, requestedState);

                HandleInChargeOf(alarmToChange, requestedState);

                result = await serverChangeService.ChangeStateAsync(alarmToChange, requestedState);

                Logger.DebugFormat("Result for alarm {0}: {1}", alarmToChange, result);


                return result;
            }
            finally
            {
                // Runs on both return and exception; if the server call threw, result is still the
                // initial Failure, so an Accepted or Unaccepted registration is undone either way.
                if ((result != ChangeStateResult.Success) && InChargeOf(requestedState))
                {
                    alarmTracker.Remove(alarmToChange);
                }
                
            }
        }

        /// <summary>
        /// Non-critical exceptions are logged and swallowed, so the caller gets no sign that the
        /// reset failed.
        /// </summary>
        public void ResetAlarmStates()
        {
            try
            {
                Logger.Debug("ResetAlarmStates");
                serverChangeService.ResetAlarmStates();
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.Warn("Exception on ResetAlarmStates", ex);
                Logger.ErrorFormat("StackTrace:\n{0}\nTargetSite: {1}\nSource: {2}", ex.StackTrace, ex.TargetSite, ex.Source);
            }
        }

        public bool TryResetAlarmStates(Guid serverId, TimeSpan timeout)
        {
            try
            {
                Logger.Debug(string.Format("ResetAlarmStates for server {0}", serverId));
                // Returns the server controller's answer; after a non-critical exception is
                // logged, the method returns false instead.
                return serverChangeService.TryResetAlarmStates(serverId, timeout);
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Logger.Warn("Exception on ResetAlarmStates", ex);
                Logger.ErrorFormat("StackTrace:\n{0}\nTargetSite: {1}\nSource: {2}", ex.StackTrace, ex.TargetSite, ex.Source);
            }

            return false;
        }

        public bool IsPendingStateChange(IAlarmItem alarm)
        {
            return serverChangeService.IsPendingStateChange(alarm);
        }


        void HandleInChargeOf(IAlarmItem alarm, AlarmState requestedState)
        {
            if (InChargeOf(requestedState))
            {
                alarmTracker.Add(alarm);
            }
        }

        /// <summary>
        /// Only Accepted and Unaccepted requests make this client in charge of the alarm; requests
        /// for other states never touch the tracker.
        /// </summary>
        static bool InChargeOf(AlarmState requestedState)
        {
            return requestedState == AlarmState.Accepted || requestedState == AlarmState.Unaccepted;
        }
    }

}
