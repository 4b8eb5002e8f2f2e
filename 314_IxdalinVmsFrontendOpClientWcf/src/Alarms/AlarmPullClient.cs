/*
 * Turns a server's alarm feed into callbacks. The first subscribed handler starts polling and the
 * last one removed stops it and ends the server-side subscription. The two overrides supply the
 * subscribe step, which also empties the descriptor cache, and the per-poll fetch of changes. Each
 * change is wrapped as an alarm item together with its descriptor, which is fetched from the
 * server only the first time its key appears. The handler list is shared with caller threads under
 * a lock. The descriptor cache is used only by the polling overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using log4net;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.CentralServerServices.Alarms
{
    /// <summary>
    /// Client of a server's alarm service: while a handler is subscribed, it subscribes its session at the server and
    /// polls the alarms raised or changed there, handing each non-empty batch to the handlers as alarm items with the
    /// settings of their descriptors (fetched by key and kept for the server, until the next subscription).
    /// </summary>
    public sealed class AlarmPullClient : PollingSingleSiteClient<IAlarmService, IAlarmPullClient>, IAlarmPullClient
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmPullClient));
        /// <summary>
        /// One second, handed with ConnectInterval (five seconds) to the polling base constructor.
        /// </summary>
        private static readonly TimeSpan PollingInterval = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan ConnectInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Guarded by locking the list itself, because callers subscribe and unsubscribe on their
        /// own threads while PollAsync reads it.
        /// </summary>
        private readonly List<Action<IEnumerable<IAlarmItem>>> handlers = new List<Action<IEnumerable<IAlarmItem>>>();
        /// <summary>
        /// Keyed by descriptor key and cleared on every subscription, so settings changed at the
        /// server are fetched again after a reconnect.
        /// </summary>
        private readonly Dictionary<int, AlarmItemDescriptor> descriptors = new Dictionary<int, AlarmItemDescriptor>();

        public AlarmPullClient(ICentralServerProxyInfo parent, IClient<IAlarmService> communicationClient)
            : base(parent, PollingInterval, ConnectInterval, communicationClient)
        {
        }

        public void Subscribe(Action<IEnumerable<IAlarmItem>> onAlarmRaised)
        {
            lock (handlers)
            {
                handlers.Add(onAlarmRaised);
                // Polling starts only on the change from zero handlers to one, so later handlers
                // share the poll that is already running.
                if (handlers.Count == 1)
                {
                    StartPolling();
                }
            }
        }

        public void Unsubscribe(Action<IEnumerable<IAlarmItem>> onAlarmRaised)
        {
            lock (handlers)
            {
                // Remove returns false for a handler that was never added. In that case, and while
                // other handlers remain, polling keeps running. Only removing the last handler
                // stops it.
                if (!handlers.Remove(onAlarmRaised) || handlers.Count > 0)
                {
                    return;
                }
            }

            StopPolling();
            // Runs outside the lock, after polling has stopped, to end the server-side
            // subscription.
            Client.Session.TryCallOperation(service => service.Unsubscribe());
        }

        /// <summary>Subscribes the session: the next poll answers the server's open alarms.</summary>
        protected override Task<bool> InitPollingAsync(ISession<IAlarmService> session)
        {
            // Cleared before subscribing, so items built after a reconnect never carry settings
            // cached by an earlier subscription.
            descriptors.Clear();
            try
            {
                session.CallOperation(service => service.Subscribe());
                Logger.InfoFormat("{0}: subscribed to the server's alarms", Parent.ServerName);
                return Task.FromResult(true);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Logger.InfoFormat("{0}: alarm service not reachable: {1}", Parent.ServerName, e.Message);
                return Task.FromResult(false);
            }
        }

        protected override Task<bool> PollAsync(ISession<IAlarmService> session)
        {
            try
            {
                AlarmData[] changes = session.CallOperation(service => service.GetChanges());
                // A null or empty batch calls no handler but still counts as a successful poll.
                if (changes != null && changes.Length > 0)
                {
                    // Descriptor may call the server for a key it has not seen yet. That call runs
                    // inside this try, so its failure makes the whole poll return false and no
                    // handler sees the batch.
                    IAlarmItem[] alarms = changes.Select(alarm => (IAlarmItem)new AlarmItem(alarm, Parent.ServerId, Descriptor(session, alarm.DescriptorKey))).ToArray();
                    Action<IEnumerable<IAlarmItem>>[] subscribed;
                    lock (handlers)
                    {
                        // Handlers are copied under the lock and called outside it. A handler that
                        // subscribes or unsubscribes then cannot change the list being enumerated.
                        // A handler that throws ends the loop and the remaining handlers miss this
                        // batch.
                        subscribed = handlers.ToArray();
                    }

                    foreach (var handler in subscribed)
                    {
                        handler(alarms);
                    }
                }

                return Task.FromResult(true);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Logger.InfoFormat("{0}: polling the alarms failed: {1}", Parent.ServerName, e.Message);
                return Task.FromResult(false);
            }
        }

        private AlarmItemDescriptor Descriptor(ISession<IAlarmService> session, int key)
        {
            if (!descriptors.TryGetValue(key, out AlarmItemDescriptor descriptor))
            {
                // For key 42 the server is asked for the range 42 to 43, and only the entry whose
                // key is exactly 42 is taken. A null Descriptors array or no match gives null.
                AlarmDescriptor alarmDescriptor = session.CallOperation(service => service.GetAlarmDescriptors(key, key + 1)).Descriptors?.FirstOrDefault(d => d.Key == key);
                // A missing descriptor is not cached, so the next alarm with that key asks the
                // server again, and the alarm item receives null.
                if (alarmDescriptor != null)
                {
                    descriptor = new AlarmItemDescriptor
                    {
                        Title = alarmDescriptor.Title,
                        Priority = alarmDescriptor.Priority,
                        ColorArgb = alarmDescriptor.ColorArgb,
                        IsRecordOnly = alarmDescriptor.IsRecordOnly,
                        TriggeringDeviceId = alarmDescriptor.DeviceId,
                        TriggeringDeviceName = alarmDescriptor.DeviceName,
                        TriggeringStateEventValue = alarmDescriptor.EventState,
                        MediaResourceId = alarmDescriptor.MediaResourceId,
                        IdOfWorkflowDocument = alarmDescriptor.WorkflowDocumentId,
                    };
                    descriptors.Add(key, descriptor);
                }
            }

            return descriptor;
        }
    }
}
