using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using log4net;
using AlarmState = Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService.AlarmState;
using ChangeStateResult = Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService.ChangeStateResult;
using ServerAlarmState = Ixdalin.Vms.Shared.Alarms.AlarmInterfaces.AlarmState;
using ServerChangeStateResult = Ixdalin.Vms.Shared.Alarms.AlarmInterfaces.ChangeStateResult;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService
{
    /// <summary>
    /// The alarm service of one session: once subscribed, the session fetches the open alarms of the server's alarm
    /// list and then each new and changed alarm, in batches; it reads the alarms' descriptors by key and changes an
    /// alarm's state through the state change service for remote sessions, which answers the server's own result.
    /// <para>The server's states (271) and the clients' (270), as the operator client's parts take them:</para>
    /// <list type="bullet">
    /// <item>Active (raised, or given back) is sent as New: the client's pipeline (086's HandledByOtherClientManager)
    /// lists an alarm nobody handles only as New; an alarm in another state that the client did not change itself is
    /// handled by another client and leaves its list.</item>
    /// <item>Accepted and Workflow are sent as they are; Cleared (also an alarm dropped from the full list), Removed
    /// and Closed as Cleared.</item>
    /// <item>Requested Accepted is Accepted, Unaccepted (086's ClientAlarmStateChangeService gives the alarm back) is
    /// Active, Cleared is Cleared, Workflow and SecondPage (048's double click opens the alarm's second page, its
    /// workflow) are Workflow; the server has no other state a client may ask for (Failure).</item>
    /// </list>
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    public class AlarmServiceImpl : ServiceBaseImpl, IAlarmService, IDisposable
    {
        /// <summary>
        /// The most alarms one GetChanges answers; the rest come with the next calls.
        /// </summary>
        private const int MaxChangesPerCall = 100;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmServiceImpl));

        private readonly string sessionId;
        private readonly Queue<AlarmData> changes = new Queue<AlarmData>();
        private bool subscribed;

        /// <summary>
        /// WCF makes one instance per session, for the caller the password validator logged on.
        /// </summary>
        public AlarmServiceImpl() : this(WcfAuthenticationData.Current.SessionId)
        {
        }

        public AlarmServiceImpl(string sessionId) : base(AlarmServiceHost.SessionChannelRegistry, sessionId, true)
        {
            this.sessionId = sessionId;
        }

        public void Subscribe()
        {
            // The open alarms are queued under the same lock as the changes, so a change raised meanwhile follows them.
            lock (changes)
            {
                changes.Clear();
                if (!subscribed)
                {
                    AlarmServiceHost.AlarmProvider.Alarm += OnAlarm;
                    subscribed = true;
                }

                foreach (IAlarm alarm in AlarmServiceHost.AlarmProvider.Alarms)
                {
                    Enqueue(alarm);
                }

                Logger.DebugFormat("Session {0} subscribed, {1} open alarms", sessionId, changes.Count);
            }
        }

        public void Unsubscribe()
        {
            lock (changes)
            {
                AlarmServiceHost.AlarmProvider.Alarm -= OnAlarm;
                subscribed = false;
                changes.Clear();
            }
        }

        public AlarmData[] GetChanges()
        {
            lock (changes)
            {
                var batch = new AlarmData[Math.Min(changes.Count, MaxChangesPerCall)];
                for (int i = 0; i < batch.Length; i++)
                {
                    batch[i] = changes.Dequeue();
                }

                return batch;
            }
        }

        public AlarmDescriptorsResult GetAlarmDescriptors(int from, int to)
        {
            int totalCount;
            AlarmDescriptor[] descriptors = AlarmServiceHost.AlarmServiceCache.LookupAlarmData(from, to, out totalCount).ToArray();
            return new AlarmDescriptorsResult { Descriptors = descriptors, TotalCount = totalCount };
        }

        public ChangeStateResult ChangeState(Guid alarmId, AlarmState requestedState)
        {
            IAlarm alarm = AlarmServiceHost.AlarmProvider[alarmId];
            ServerAlarmState serverState;
            ChangeStateResult result = alarm == null ? ChangeStateResult.NotFound
                : !TryConvert(requestedState, out serverState) ? ChangeStateResult.Failure
                : Convert(AlarmServiceHost.AlarmStateChangeService.TryChangeState(alarm, serverState));
            Logger.InfoFormat("Session {0}: alarm {1} -> {2}: {3}", sessionId, alarmId, requestedState, result);
            return result;
        }

        public void ResetAlarmStates()
        {
            AlarmServiceHost.AlarmStateChangeService.ResetAlarmStates();
        }

        public void Dispose()
        {
            Unsubscribe();
        }

        private void OnAlarm(IAlarm alarm)
        {
            lock (changes)
            {
                Enqueue(alarm);
            }
        }

        /// <summary>
        /// Queues the alarm as it is now, with the key of its descriptor; an alarm that has none is not sent.
        /// </summary>
        private void Enqueue(IAlarm alarm)
        {
            AlarmDescriptor descriptor;
            if (!AlarmServiceHost.AlarmServiceCache.TryLookupAlarmDescriptor(alarm, out descriptor)
                && (descriptor = AlarmServiceHost.AlarmServiceCache.TryCreateAlarmDescriptor(alarm)) == null)
            {
                Logger.WarnFormat("Alarm '{0}' ({1}) has no descriptor and is not sent to session {2}", alarm.DisplayName, alarm.Id, sessionId);
                return;
            }

            changes.Enqueue(new AlarmData
            {
                Id = alarm.Id,
                State = Convert(alarm.State),
                TriggeringEventTimeUtc = alarm.TriggeringEvent.TimeUtc,
                DescriptorKey = descriptor.Key,
                EventTypeId = alarm.TriggeringEvent.EventTypeIdString,
                IsStateEvent = alarm.TriggeringEvent is IStateChangedEvent
            });
        }

        private static AlarmState Convert(ServerAlarmState state)
        {
            switch (state)
            {
                case ServerAlarmState.Accepted:
                    return AlarmState.Accepted;
                case ServerAlarmState.Workflow:
                    return AlarmState.Workflow;
                case ServerAlarmState.Cleared:
                case ServerAlarmState.Removed:
                case ServerAlarmState.Closed:
                    return AlarmState.Cleared;
                default:
                    return AlarmState.New;
            }
        }

        private static bool TryConvert(AlarmState requestedState, out ServerAlarmState state)
        {
            switch (requestedState)
            {
                case AlarmState.Accepted:
                    state = ServerAlarmState.Accepted;
                    return true;
                case AlarmState.Unaccepted:
                    state = ServerAlarmState.Active;
                    return true;
                case AlarmState.Cleared:
                    state = ServerAlarmState.Cleared;
                    return true;
                case AlarmState.Workflow:
                case AlarmState.SecondPage:
                    state = ServerAlarmState.Workflow;
                    return true;
                default:
                    state = ServerAlarmState.Active;
                    return false;
            }
        }

        private static ChangeStateResult Convert(ServerChangeStateResult result)
        {
            switch (result)
            {
                case ServerChangeStateResult.Success:
                    return ChangeStateResult.Success;
                case ServerChangeStateResult.NotFound:
                    return ChangeStateResult.NotFound;
                case ServerChangeStateResult.NotOwned:
                    return ChangeStateResult.NotOwned;
                default:
                    return ChangeStateResult.TransitionFailure;
            }
        }
    }
}
