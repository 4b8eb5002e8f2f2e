using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerAlarmDispatcher
{
    public class RemotingAlarmStateChangeService : MarshalByRefObject, IAlarmStateChangeService, ICheckingAlarmCommentPublisher
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RemotingAlarmStateChangeService));

        private readonly IAlarmStateChangeService serverStateChangeService;
        private readonly IAlarmCommentPublisher serverAlarmCommentPublisher;
        private readonly IAuthenticationProvider authenticationProvider;
        private readonly IAlarmProvider alarmProvider;
        private readonly object remoteSessionMutex = new object();
        private readonly IDictionary<Guid, object> alarmIdToSession = new Dictionary<Guid, object>();

        /// <summary>
        /// The observer is only used to subscribe and is not stored.
        /// </summary>
        internal RemotingAlarmStateChangeService(IAlarmStateChangeService serverStateChangeService, IAlarmCommentPublisher serverAlarmCommentPublisher, ISessionObserver observer, IAuthenticationProvider authenticationProvider, IAlarmProvider alarmProvider)
        {
            if (serverStateChangeService == null)
            {
                throw new ArgumentNullException("serverStateChangeService");
            }
            this.serverStateChangeService = serverStateChangeService;

            if (serverAlarmCommentPublisher == null)
            {
                throw new ArgumentNullException("serverAlarmCommentPublisher");
            }
            this.serverAlarmCommentPublisher = serverAlarmCommentPublisher;

            if (observer == null)
            {
                throw new ArgumentNullException("observer");
            }
            if (authenticationProvider == null)
            {
                throw new ArgumentNullException("authenticationProvider");
            }
            this.authenticationProvider = authenticationProvider;

            if (alarmProvider == null)
            {
                throw new ArgumentNullException("alarmProvider");
            }
            this.alarmProvider = alarmProvider;

            // These subscriptions are never removed, so the observer and provider keep this
            // instance alive.
            observer.SessionShutdown += ObserverSessionShutdown;
            alarmProvider.Alarm += AlarmProviderAlarm;
        }


        private void ObserverSessionShutdown(object sender, SessionObserverEventArgs e)
        {
            ResetAlarmStates(e.SecurityContext);
        }


        /// <summary>
        /// Reset all alarms handled by this session to "active" state
        /// </summary>
        /// <param name="securityContext"></param>
        private void ResetAlarmStates(object securityContext)
        {
            lock (alarmIdToSession)
            {
                ICollection<Guid> toForget = new List<Guid>();
                foreach (KeyValuePair<Guid, object> myAlarmIdSession in alarmIdToSession)
                {
                    // Session contexts are matched with Equals here, as in
                    // AlarmOwnedByCurrentSession and PublishComment, so an equal context that is a
                    // different instance is reset too.
                    if (object.Equals(myAlarmIdSession.Value, securityContext))
                    {
                        Logger.DebugFormat("... found security context {0} in alarmIdToSession", myAlarmIdSession.Value);
                        Logger.DebugFormat("... checking for alarm with id {0} in alarmProvider", myAlarmIdSession.Key);
                        // Check if alarm exists in provider, otherwise an exception in serverStateChangeService.TryChangeState 
                        // would bubble up to an exception in ObserverSessionShutdown and parts of the application are not stopped.
                        // Now backup version 1.2.1.005: Happens with recorders (backup stations)
                        if (alarmProvider[myAlarmIdSession.Key] == null)
                        {
                            Logger.ErrorFormat("... alarm with id {0} not found in alarmProvider", myAlarmIdSession.Key);
                        }
                        else
                        {
                            // TryChangeState may raise the Alarm event back into this class;
                            // Forget then re-enters the lock on the same thread, which Monitor
                            // permits. The entry is still removed here afterwards.
                            serverStateChangeService.TryChangeState(alarmProvider[myAlarmIdSession.Key], AlarmState.Active);
                            toForget.Add(myAlarmIdSession.Key);
                            Logger.Debug("Unaccepted alarm with Id " + myAlarmIdSession.Key);
                        }
                    }
                }
                if (toForget.Count>0)
                {
                    Logger.InfoFormat("{0} accepted alarms for securitycontext({1}) reset to state 'active'", toForget.Count, securityContext);
                }
                
                // Removal happens after the loop because changing the dictionary while enumerating
                // it throws InvalidOperationException.
                foreach (Guid id in toForget)
                {
                    alarmIdToSession.Remove(id);
                }
            }
        }

        // If the alarm is removed, we do not need to keep track of its state anymore.
        // Also, the event AlarmProviderAlarm is fired when the acknowledged alarm is removed by the AlarmProvider,
        // so we remove the entry for the alarm and security context in the dictionary.
        private void AlarmProviderAlarm(IAlarm alarm)
        {
            // Only the Removed state clears the mapping; other state events leave ownership
            // unchanged.
            if (alarm.State == AlarmState.Removed)
                Forget(alarm.Id);
        }

        public ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState)
        {
            return TryChangeState(alarmToChange, requestedState, null);
        }

        public ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState, UserInfo userInfo)
        {
            // Both lock orders nest alarmIdToSession inside remoteSessionMutex; taking them in the
            // reverse order elsewhere could deadlock against this method.
            lock (remoteSessionMutex) // we don't want to process requests from two remoting sessions at the same time - the update of our session mapping could be corrupted
            {
                // Accepting needs no prior ownership, so any session may accept an alarm that
                // nobody owns. Every other state requires that the caller already accepted it.
                if (RequestedStateRequiresSessionOwnership(requestedState) && !AlarmOwnedByCurrentSession(alarmToChange))
                {
                    return ChangeStateResult.NotOwned;
                }

                ChangeStateResult serverResult = serverStateChangeService.TryChangeState(alarmToChange, requestedState, userInfo);
                // If result is not sucessful, don't change the state of the alarm, because another user might have (already) acknowledge it.
                //result = ChangeStateResult.TransitionFailure by serverStateChangeService is also the case
                //if a user might acknowledge concurrently an alarm
                if (serverResult == ChangeStateResult.Success)
                {
                    HandleAlarmStateChange(alarmToChange, requestedState);
                    return serverResult;
                }
                return serverResult;
            }
        }


        /// <summary>
        /// Resets the states of all alarms handled by the calling session to Active
        /// </summary>
        public void ResetAlarmStates()
        {
            // Alarms are only reseted for sessions from the network clients.
            // Session from local clients (iDiscover/Monitor wall) are not affected.
            object securityContext = authenticationProvider.GetSecurityContext();
            // The literal "LOCAL" context is skipped; any other context, including null, is reset.
            if (securityContext as string != "LOCAL")
            {
                ResetAlarmStates(securityContext);
            }
        }


        public PublishCommentResult PublishComment(IAlarm alarm, string comment)
        {
            return PublishComment(alarm, comment, null);
        }

        public PublishCommentResult PublishComment(IAlarm alarm, string comment, UserInfo userInfo)
        {
            lock (remoteSessionMutex)
            {
                // The owner is read under the dictionary lock, and the comparison is done after
                // releasing it. remoteSessionMutex keeps other remoting calls from changing
                // ownership in between.
                object securityContextOfAlarm = null;

                lock (alarmIdToSession)
                {
                    if (!alarmIdToSession.ContainsKey(alarm.Id))
                    {
                        Logger.WarnFormat("The alarm with id {0} is not owned by the calling session. Ignoring attempt to change the alarm-comment.", alarm.Id);
                        return PublishCommentResult.NotOwned;
                    }
                    securityContextOfAlarm = alarmIdToSession[alarm.Id];
                }

                object currentSecurityContext = authenticationProvider.GetSecurityContext();
                // Ownership counts when both contexts are null or when the stored context Equals
                // the current one. Remember never stores null, so the null branch matters only if
                // entries are added some other way.
                if ((securityContextOfAlarm == null && currentSecurityContext == null) || (securityContextOfAlarm != null && securityContextOfAlarm.Equals(currentSecurityContext)))
                {
                    serverAlarmCommentPublisher.PublishComment(alarm, comment, userInfo);
                    return PublishCommentResult.Success;
                }

                Logger.WarnFormat("The alarm with id {0} is owned by a different session. Ignoring attempt to change the alarm-comment.", alarm.Id);
                return PublishCommentResult.NotOwned;
            }
        }

        private static bool RequestedStateRequiresSessionOwnership(AlarmState requestedState)
        {
            // Only Accepted is exempt; Active, Removed and every other requested state need
            // ownership.
            return (requestedState != AlarmState.Accepted);
        }

        private bool AlarmOwnedByCurrentSession(IAlarm alarmToChange)
        {
            lock (alarmIdToSession)
            {
                if (alarmIdToSession.ContainsKey(alarmToChange.Id))
                {
                    object storedContext = alarmIdToSession[alarmToChange.Id];
                    object currentSecurityContext = authenticationProvider.GetSecurityContext();
                    // storedContext is never null because Remember refuses to store a null
                    // context, so Equals cannot throw here.
                    return storedContext.Equals(currentSecurityContext);
                }
            }
            return false;
        }

        private void HandleAlarmStateChange(IAlarm alarmToChange, AlarmState requestedState)
        {
            Logger.DebugFormat("... ... requested alarm state {0} ... ...", requestedState);
            // Returning to Active drops ownership, and Removed leaves the mapping to
            // AlarmProviderAlarm. Any other successful state records the caller as owner if the
            // alarm has no owner yet.
            if (requestedState == AlarmState.Active)
            {
                Forget(alarmToChange.Id);
            }
            else if (requestedState != AlarmState.Removed)
            {
                Remember(alarmToChange.Id);
            }
        }

        private void Forget(Guid id)
        {
            lock (alarmIdToSession)
            {
                if (alarmIdToSession.ContainsKey(id))
                {
                    alarmIdToSession.Remove(id);
                    Logger.DebugFormat("Removed alarm with id {0} from alarmIdToSession list; new size of list is {1}", id, alarmIdToSession.Count);
                }
            }
        }

        private void Remember(Guid id)
        {
            lock (alarmIdToSession)
            {
                // An existing owner is never replaced, so a second successful change keeps the
                // first session as owner.
                if (!alarmIdToSession.ContainsKey(id))
                {
                    // A null context would make the alarm unownable by any later ownership check,
                    // so it is rejected before Add.
                    if (authenticationProvider.GetSecurityContext() == null)
                    {
                        throw new InvalidOperationException("Context returned from IAuthenticationProvider is invalid (NULL)");
                    }
                    alarmIdToSession.Add(id, authenticationProvider.GetSecurityContext());
                    Logger.DebugFormat("Added alarm with id {0} to alarmIdToSession list; new size of list is {1}", id, alarmIdToSession.Count);
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            // Object is managed by the serverservices and the respective configurators, so
            // short lifetimes are not a problem here.
            return null;
        }
    }
}
