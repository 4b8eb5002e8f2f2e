using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixdalin.HostApplication.Api.Application;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;
using Ixdalin.Vms.Client.Services.AlarmService;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using IAlarmService = Ixdalin.Vms.Client.Services.AlarmService.IAlarmService;
using log4net;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
    /// <summary>
    /// Manages alarms in Operator Client context.
    /// </summary>
    internal class AlarmService : AlarmProcessorBase, IAlarmService, IAlarmProviderOpCl, IAlarmsObsolete
    {
        #region Variables
        private readonly IApplication application;
        private readonly IMultisiteConnectionMonitor connectionMonitor;
        private readonly IMediator mediator;
        /// <summary>
        /// Keyed by alarm id; holds only alarms not yet cleared, and is read from other threads
        /// through Alarms and GetAlarm.
        /// </summary>
        private readonly ConcurrentDictionary<InstanceId, IAlarmItem> alarms = new ConcurrentDictionary<InstanceId, IAlarmItem>();
        private readonly ICollection<Action<IAlarmItem>> alarmListeners = new List<Action<IAlarmItem>>();
        private static readonly ILog logger = LogManager.GetLogger(typeof(AlarmService));
        private volatile bool shutdown;
        private volatile bool started;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the alarm service class.
        /// </summary>
        /// <param name="successor">Will be called with processed alarms.</param>
        /// <param name="application">Needed to observe the application status.</param>
        /// <param name="connectionMonitor">Needed to observe the server connection status.</param>
        /// <param name="mediator">Needed to publish alarm arrival w.r.t. business logic.</param>
        internal AlarmService(IAlarmProcessor successor, IApplication application, IMultisiteConnectionMonitor connectionMonitor, IMediator mediator)
            : base(successor, application)
        {
            this.application = application;
            this.connectionMonitor = connectionMonitor;
            this.mediator = mediator;

            application.Stopping += ApplicationStopping;
            application.Started += ApplicationStarted;
        }

        /// <summary>
        /// Starts the monitoring of the connection state.
        /// </summary>
        private void ApplicationStarted(object sender, EventArgs e)
        {
            started = true;
            connectionMonitor.AnyServerConnectionStateChanged += HandleConnectionChanged;
        }
        #endregion

        /// <summary>
        /// Processes a list of alarms (does not block the caller).
        /// First :Iterates over the given <paramref name="alarmsToProcess">alarm list</paramref> and
        /// <para>1. adds newly arrived alarms to the list</para>
        /// <para>2. replaces existing ones</para>
        /// <para>3. removes 'cleared' alarms</para>
        /// <para>4. fires the alarm single notification to notify all (observer-)subscribers </para>
        /// Secondly: creates new alarm packages (one for each alarm state) while traversing the list of alarms and fires the package notification
        /// </summary>
        protected override IEnumerable<IAlarmItem> Process(IEnumerable<IAlarmItem> alarmsToProcess)
        {
            AlarmState? currentState = null;
            var alarmsPackage = new List<IAlarmItem>();
            var allAlarms = new List<IAlarmItem>();

            // Alarms are handled oldest first, so packages and notifications follow the triggering
            // order.
            foreach (var alarm in alarmsToProcess.OrderBy(s => s.TriggeringEventTimeUtc))
            {
                IAlarmItem previousAlarm = null;

                // The first alarm determines the initial state as well
                if (!currentState.HasValue)
                    currentState = alarm.State;

                // The incoming state is captured here because it drives the package grouping
                // below, even for alarms that end up not being stored.
                AlarmState oldState = alarm.State;
                if (!alarms.ContainsKey(alarm.Id))
                {
                    // A new alarm wich must be put into the list.
                    if (alarm.State != AlarmState.Cleared)
                    {
                        // A cleared alarm that was never stored is ignored: it is not added, not
                        // notified and not returned.
                        alarms.TryAdd(alarm.Id, alarm);
                        allAlarms.Add(alarm);
                        previousAlarm = alarm;
                        FireAlarmOnGuiThread(alarm);
                    }
                }
                else
                {
                    // An updated alarm wich is in the list, so replace or remove it from the list of outstanding alarms.
                    IAlarmItem existingAlarm;

                    if (alarm.State == AlarmState.Cleared)
                    {
                        // Removing a cleared alarm hands back the stored instance, which still
                        // gets the new state and is notified.
                        alarms.TryRemove(alarm.Id, out existingAlarm);
                    }
                    else
                    {
                        // The stored instance is kept and only its state is updated, so references
                        // held by listeners stay valid.
                        existingAlarm = alarms[alarm.Id];
                    }
                    // If another thread removed the entry between ContainsKey and TryRemove,
                    // existingAlarm is null here and this line throws.
                    existingAlarm.State = alarm.State;

                    allAlarms.Add(existingAlarm);
                    previousAlarm = existingAlarm;
                    FireAlarmOnGuiThread(existingAlarm);
                }

                // Generate the alarm packages.
                if (currentState != oldState)
                {
                    // A state change closes the current package. For example, the states New, New,
                    // Cleared, New give three packages of 2, 1 and 1 alarms.
                    FireAlarmPackage(alarmsPackage, currentState.Value);
                    currentState = oldState;
                    alarmsPackage.Clear();
                }

                if (previousAlarm != null) 
                {
                    alarmsPackage.Add(previousAlarm);
                }
            }

            // Sends the last run, which no state change closed. An empty package is never sent.
            if (alarmsPackage.Count > 0 && currentState.HasValue)
                FireAlarmPackage(alarmsPackage, currentState.Value);

            return allAlarms;
        }

        /// <summary>
        /// Fires an event with a set of alarms that share the same state.
        /// The listeners are able to group the alarms by state.
        /// </summary>
        /// <param name="alarmsPackage"></param>
        /// <param name="state"></param>
        private void FireAlarmPackage(IEnumerable<IAlarmItem> alarmsPackage, AlarmState state)
        {
            AlarmPackage?.Invoke(alarmsPackage, state);
        }

        #region events
        /// <summary>
        /// Reacts on an event that indicates that a server connection went offline.
        /// Removes associated alarms from the container and fires the SingleAlarmNotification.
        /// <para>Does nothing, if alarms are still empty, or if the application is disposing.</para>
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="eventArgs">-</param>
        private void HandleConnectionChanged(object sender, ServerConnectionStateChangedEventArgs eventArgs)
        {
            Guid serverId = eventArgs.ServerId;

            //observe the application status
            if (!started || shutdown)
                return;

            // Stopping is also checked here, because the Stopping event may not have run yet when
            // a disconnect arrives.
            if (application.Status == ApplicationStatus.Stopping)
            {
                shutdown = true;
                connectionMonitor.AnyServerConnectionStateChanged -= HandleConnectionChanged;
                return;
            }

            // Nothing to clear if the server went online again.
            if (ServerConnectionStateHelper.IsOnline(eventArgs.NewState))
                return;

            // The obsolete notice goes out before the alarms are removed, even if nothing belongs
            // to that server.
            FireAlarmsObsolete(serverId);

            try
            {
                var alarmsToForward = new List<IAlarmItem>();
                // Iterates over a snapshot so entries can be removed from the dictionary inside
                // the loop.
                foreach (var alarm in alarms.Values.ToList())
                {
                    if (alarm.Id.ServerId == serverId)
                    {
                        // soft delete.
                        alarm.State = AlarmState.Cleared;
                        alarmsToForward.Add(alarm);
                        IAlarmItem removedItem;
                        alarms.TryRemove(alarm.Id, out removedItem);
                    }
                }

                // Individual notifications are sent on the GUI thread, and the package is sent by
                // a second, later call.
                GuiHost.Invoke(() => { alarmsToForward.ForEach(alarm => FireAlarmOnGuiThread(alarm)); });

                // To ensure that the package is processed always after the
                // individual alarms, which it contains and not vice versa, we enqueue
                // a separate call here explicitly.
                GuiHost.Invoke(() =>
                    {
                        // Fire the alarm package with state 'Cleared', so, processors are able to remove the
                        // cleared alarms from its own lists / plugins can remove the alarms from their data storage
                        AlarmPackage?.Invoke(alarmsToForward, AlarmState.Cleared);
                    });
            }
            catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
            {
                // A failed GUI invoke caused by a disposed object, as during teardown, is ignored
                // without logging.
                if (ex is InvokeFailedException && ex.InnerException is ObjectDisposedException)
                    return;

                string logMessage = string.Format("Clearing the alarms owned by the disconnected server {0} in alarm-list failed with {1} - {2}", serverId, ex.GetType().Name, ex.Message);
                logger.Warn(logMessage, ex);
            }
        }

        /// <summary>
        /// Stops the publishing of alarms.
        /// </summary>
        private void ApplicationStopping(object sender, ApplicationStopEventArgs e)
        {
            if (!shutdown)
            {
                shutdown = true;
                connectionMonitor.AnyServerConnectionStateChanged -= HandleConnectionChanged;
            }
        }

        /// <summary>
        /// Delegates to the alarm listeners.
        /// </summary>
        /// <param name="alarm"></param>
        private void FireAlarmOnGuiThread(IAlarmItem alarm)
        {
            // The count is read without the lock, so a listener added at the same moment may miss
            // this alarm.
            if (alarmListeners.Count > 0)
            {
                // Fires the Alarm event.
                lock (alarmListeners)
                {
                    logger.DebugFormat("Alarm with id {0} received, now dispatching", alarm.Id);
                    // Listeners are called while the lock is held; a listener that subscribes or
                    // unsubscribes from another thread waits until dispatch ends.
                    foreach (var alarmListener in alarmListeners)
                    {
                        var stopWatch = Stopwatch.StartNew();
                        // Call according to the Observer Pattern or ...
                        alarmListener(alarm);

                        if (logger.IsDebugEnabled)
                            logger.DebugFormat("dispatching to client '{0}' took {1} ms", alarmListener.Target, stopWatch.ElapsedMilliseconds);
                    }
                }
            }
            else 
            {
                logger.DebugFormat("Alarm with id {0} received, no listeners", alarm.Id);
            }

            var publishStopWatch = Stopwatch.StartNew();
            // ... use case according to server-address-book-pattern.
            mediator.Publish(new AlarmMessage(alarm));

            if (logger.IsDebugEnabled)
                logger.DebugFormat("publishing via mediator took {0} ms", publishStopWatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Add and remove alarm listeners.
        /// </summary>
        public event Action<IAlarmItem> Alarm
        {
            add
            {
                lock (alarmListeners)
                {
                    // Null handlers and duplicates are ignored, so each delegate is called at most
                    // once per alarm.
                    if (value != null && !alarmListeners.Contains(value))
                    {
                        alarmListeners.Add(value);
                    }
                }
            }

            remove
            {
                lock (alarmListeners)
                {
                    if (alarmListeners.Contains(value))
                    {
                        alarmListeners.Remove(value);
                    }
                }
            }
        }

        public event AlarmPackageHandler AlarmPackage;
        #endregion

        #region GotIAlarmProvider
        /// <summary>
        /// Gets all alarms.
        /// </summary>
        public IEnumerable<IAlarmItem> Alarms
        {
            // A live view of the concurrent dictionary, not a copy; it can change while a caller
            // enumerates it.
            get { return alarms.Values; }
        }

        /// <summary>
        /// Gets the number of alarms.
        /// </summary>
        public int AlarmCount
        {
            get { return alarms.Count; }
        }

        #region GotIAlarmService
        /// <summary>
        /// Gets the alarm with the given id, or null if there is no such alarm.
        /// </summary>
        public IAlarmItem this[InstanceId alarmId]
        {
            get { return GetAlarm(alarmId); }
        }

        /// <summary>
        /// Gets the alarm with the given <paramref name="id">id</paramref>.
        /// </summary>
        public IAlarmItem GetAlarm(InstanceId id)
        {
            // Between the check and the indexer another thread may remove the entry, which makes
            // the indexer throw.
            if (!alarms.ContainsKey(id)) return null;
            return alarms[id];
        }

        #endregion GotIAlarmService

        #endregion GotIAlarmProvider

        /// <summary>
        ///     Returns wether the alarm should be automatically displayed or not( In Selection/In Display / None).
        /// </summary>
        public bool IsAutoPopupAlarm(IAlarmItem alarm)
        {
            // This service never reports an alarm as auto-popup.
            return false;
        }

        public event AlarmsObsoleteHandler AlarmsObsolete;

        /// <summary>
        ///     notifies the ui to clear all displayed alarms from a particular location
        /// </summary>
        /// <param name="serverGuid"></param>
        protected virtual void FireAlarmsObsolete(Guid serverGuid)
        {
            var handler = AlarmsObsolete;

            if (handler != null)
            {
                handler(serverGuid);
            }
        }
    }
}
