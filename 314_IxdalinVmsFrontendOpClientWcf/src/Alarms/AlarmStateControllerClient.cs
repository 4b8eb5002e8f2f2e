/*
 * Changes alarm states on the servers. A per-server client sends state changes and resets through
 * that server's alarm service, running the blocking calls on the thread pool. It keeps the ids of
 * alarms whose change is still running, so callers can ask whether a change is pending. The
 * multisite controller picks the per-server client by the server id in the alarm's id. Unknown
 * servers yield Failure or false from the Try methods and an InvalidOperationException from the
 * others.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using log4net;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms
{
    /// <summary>
    /// Changes the states of a server's alarms through its alarm service (for the session's user); the server answers
    /// with its result. An alarm's change is pending until the server has answered.
    /// </summary>
    public sealed class AlarmStateControllerClient : SingleSiteClient<IAlarmService, IAlarmStateController>, IAlarmStateController
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmStateControllerClient));
        /// <summary>
        /// Holds the ids of alarms with a ChangeState call still running. Every access locks the
        /// set, because calls run on pool threads.
        /// </summary>
        private readonly HashSet<InstanceId> pending = new HashSet<InstanceId>();

        public AlarmStateControllerClient(ICentralServerProxyInfo parent, IClient<IAlarmService> communicationClient)
            : base(parent, communicationClient)
        {
        }

        /// <summary>As <see cref="ChangeStateAsync"/>, with Failure where the server could not be asked.</summary>
        public async Task<ChangeStateResult> TryChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState)
        {
            try
            {
                // Only non-critical exceptions become Failure. Critical ones still propagate to
                // the caller.
                return await ChangeStateAsync(alarmToChange, requestedState);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Logger.InfoFormat("{0}: changing alarm {1} to {2} failed: {3}", Parent.ServerName, alarmToChange.Id, requestedState, e.Message);
                return ChangeStateResult.Failure;
            }
        }

        public async Task<ChangeStateResult> ChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState)
        {
            lock (pending)
            {
                // Added before the call starts, so IsPendingStateChange is already true while the
                // request is being sent.
                pending.Add(alarmToChange.Id);
            }

            try
            {
                // Task.Run moves the blocking session call off the caller's thread. The result is
                // the server's own ChangeStateResult.
                return await Task.Run(() => Client.Session.CallOperation(service => service.ChangeState(alarmToChange.Id.ObjectId, requestedState)));
            }
            finally
            {
                // Removing the id in finally ends the pending state even when the call throws.
                lock (pending)
                {
                    pending.Remove(alarmToChange.Id);
                }
            }
        }

        public void ResetAlarmStates()
        {
            Client.Session.CallOperation(service => service.ResetAlarmStates());
        }

        /// <summary>False when the server did not answer within the timeout or could not be asked.</summary>
        public bool TryResetAlarmStates(Guid serverId, TimeSpan timeout)
        {
            try
            {
                // Wait returns false when the timeout passes first. The reset then keeps running
                // in the background.
                return Task.Run(() => ResetAlarmStates()).Wait(timeout);
            }
            catch (AggregateException e)
            {
                Logger.InfoFormat("{0}: resetting the alarm states failed: {1}", Parent.ServerName, e.InnerException?.Message);
                return false;
            }
        }

        public bool IsPendingStateChange(IAlarmItem alarm)
        {
            lock (pending)
            {
                return pending.Contains(alarm.Id);
            }
        }
    }

    /// <summary>
    /// The alarm state controller of all servers (a multisite client of the central server manager): an alarm's state
    /// changes on the server its id names.
    /// </summary>
    public sealed class MultisiteAlarmStateController : MultisiteClientBase<IAlarmStateController, IAlarmStateController>, IAlarmStateController
    {
        /// <summary>
        /// An alarm whose server has no client gets Failure instead of an exception.
        /// </summary>
        public Task<ChangeStateResult> TryChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState) =>
            Clients.TryGetValue(alarmToChange.Id.ServerId, out IAlarmStateController client)
                ? client.TryChangeStateAsync(alarmToChange, requestedState)
                : Task.FromResult(ChangeStateResult.Failure);

        /// <summary>
        /// Unlike TryChangeStateAsync, an unknown server throws here, from Server.
        /// </summary>
        public Task<ChangeStateResult> ChangeStateAsync(IAlarmItem alarmToChange, AlarmState requestedState) =>
            Server(alarmToChange.Id.ServerId).ChangeStateAsync(alarmToChange, requestedState);

        public void ResetAlarmStates()
        {
            // Servers are reset one after another. The first exception stops the loop, and the
            // servers after it are not reset.
            foreach (IAlarmStateController client in Clients.Values)
            {
                client.ResetAlarmStates();
            }
        }

        public bool TryResetAlarmStates(Guid serverId, TimeSpan timeout) =>
            Clients.TryGetValue(serverId, out IAlarmStateController client) && client.TryResetAlarmStates(serverId, timeout);

        /// <summary>
        /// An alarm of an unknown server is never pending.
        /// </summary>
        public bool IsPendingStateChange(IAlarmItem alarm) =>
            Clients.TryGetValue(alarm.Id.ServerId, out IAlarmStateController client) && client.IsPendingStateChange(alarm);

        private IAlarmStateController Server(Guid serverId) =>
            Clients.TryGetValue(serverId, out IAlarmStateController client) ? client : throw new InvalidOperationException("No alarm state controller for server " + serverId);
    }
}
