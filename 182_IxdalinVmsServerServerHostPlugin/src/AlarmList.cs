/*
 * Keeps the server's current alarms in a size-limited dictionary keyed by alarm id, and notifies
 * subscribed listeners whenever an alarm is raised, changes state or is cleared. New alarms enter
 * through Add. Add may first pass them to an optional aggregation controller. It then logs and
 * stores them and fires them as Active. State changes go through TryChangeState, which looks up a
 * verifier by the alarm's current state and applies the change only on success. When the
 * dictionary drops alarms over its threshold, they are queued and later fired as Cleared. The
 * module start and stop calls move a phase field that decides whether Add aggregates or only
 * registers alarms.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using log4net;
using Ixdalin.Collections.TresholdDictionary;
using Ixdalin.Vms.Core;
using Ixdalin.Collections.Functionals.Lambda;
using Ixdalin.Collections.Functionals;
using System.Linq;
using Ixdalin.PerformanceMonitoring;
using Ixdalin.PerformanceMonitoring.PerformanceCounter;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using ObjectRepository;
using System.Collections.Concurrent;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    class AlarmList : IAlarmProvider, IAlarmStateChangeService, IAlarmCommentPublisher, IPerformanceItemUser, IAlarmList, IStartAware
    {
        #region members

        /// <summary>
        /// Minimum number of minutes between two debug dumps of the whole alarm list in Add.
        /// </summary>
        private const int WriteIntervalMins = 1;
        private readonly IDictionary<Guid, IAlarm> alarms;
        /// <summary>
        /// One verifier per source state, keyed by the alarm's current state. The constructor fills
        /// it with four entries.
        /// </summary>
        private readonly IDictionary<AlarmState, AbstractStateTransitionVerifier> strateTransitionVerifiers = new Dictionary<AlarmState, AbstractStateTransitionVerifier>(4);
        private readonly ILog logger;
        private readonly IEventManager eventManager;
        private readonly IAlarmPersister alarmPersister;
        private readonly AlarmLoggerMgr alarmLogger;
        private readonly IAlarmAggregationController alarmAggregationController;
        private readonly IObjectBroker currentBroker;
        //based on idea that cost of locking is to not dequeue -> dropped alarms will be triggered in next turn
        private readonly Queue<KeyValuePair<Guid, IAlarm>> droppedAlarmsQueue = new Queue<KeyValuePair<Guid, IAlarm>>();
        /// <summary>
        /// Guards droppedAlarmsQueue, which the dictionary's drop callback fills and
        /// FireDroppedAlarms drains.
        /// </summary>
        private readonly object lockDroppedAlarmsQueue = new object();

        /// <summary>
        /// Subscribers of IAlarmProvider.Alarm. Access is guarded by locking the list itself.
        /// </summary>
        private readonly ICollection<Action<IAlarm>> alarmListeners = new List<Action<IAlarm>>();

        /// <summary>
        /// Stays a default counter until Initialize swaps in the one from the performance item
        /// provider.
        /// </summary>
        private IPerformanceCounter pcAlarmsCreated = new DefaultPerformanceCounter();

        /// <summary>
        /// Set by StartModule and StopModule. Add only aggregates once this is StartPhase.Finished.
        /// </summary>
        private StartPhase phase = StartPhase.Initialized;
        /// <summary>
        /// Time of the last debug dump. It is compared against WriteIntervalMins in Add.
        /// </summary>
        private DateTime lastLogging = DateTime.Now;
        #endregion

        public AlarmList(
            ILog logger,
            AlarmListSize alarmListSize,
            AlarmLoggerMgr alarmLogger,
            AlarmListDictionaryFactory dictFactory,
            IEventManager eventManager,
            IAlarmPersister alarmPersister,
            IAlarmAggregationController alarmAggregationController,
            IObjectBroker currentBroker
            )
        {
            // Any value below 1 is rejected, so the dictionary is always created with room for at
            // least one alarm.
            int maximalAlarmCount = alarmListSize.MaxAlarmsInList;
            if (maximalAlarmCount < 1)
            {
                throw new ArgumentOutOfRangeException("alarmListSize", "AlarmListSize should specify a value greater than 0");
            }

            if (alarmLogger == null)
            {
                throw new ArgumentNullException("alarmLogger", "Cannot work without IAlarmLogger");
            }

            if (eventManager == null)
            {
                throw new ArgumentNullException("eventManager", "Cannot work without IEventManager");
            }

            if (alarmPersister == null)
            {
                throw new ArgumentNullException("alarmPersister", "Cannot work without IAlarmPersister");
            }

            if (currentBroker == null)
            {
                throw new ArgumentNullException("currentBroker", "Cannot work without IObjectBroker");
            }

            // A missing logger is not an error. It falls back to a log4net logger for this type.
            if (logger == null)
            {
                logger = LogManager.GetLogger(typeof(AlarmList));
            }

            this.alarmLogger = alarmLogger;
            // The aggregation controller is optional. Every use below checks it for null first.
            this.alarmAggregationController = alarmAggregationController;
            this.eventManager = eventManager;
            this.alarmPersister = alarmPersister;
            this.currentBroker = currentBroker;
            this.logger = logger;
            // The three handlers become the dictionary's callbacks for the almost-full warning,
            // the full warning and the removal of dropped alarms.
            this.alarms = dictFactory.CreateDictionary(maximalAlarmCount, TresholdDictionary_firstWarningHandler, TresholdDictionary_secondWarningHandler, TresholdDictionary_droppedItemsHandler);

            strateTransitionVerifiers[AlarmState.Accepted] = new AcceptedStateTransitionVerifier(this, logger);
            strateTransitionVerifiers[AlarmState.Active] = new ActiveStateTransitionVerifier(this, logger);
            strateTransitionVerifiers[AlarmState.Cleared] = new ClearedStateTransitionVerifier(this, logger);
            strateTransitionVerifiers[AlarmState.Workflow] = new WorkflowStateTransitionVerifier(this, logger);
            
            logger.Debug("AlarmList initialized");
        }

        #region TresholdDictionary handling

        /// <summary>
        /// Callback from the dictionary's first watcher. It sends a system warning through the
        /// event manager and logs the current count.
        /// </summary>
        private void TresholdDictionary_firstWarningHandler(int currentCount)
        {
            this.eventManager.SendSystemWarning(Resources.AlarmQueueAlmostFull);
            logger.WarnFormat("The AlarmQueue is almost full, it contains {0} values.", alarms.Count);
        }

        /// <summary>
        /// Callback for the full level. It sends a system error rather than a warning.
        /// </summary>
        private void TresholdDictionary_secondWarningHandler(int currentCount)
        {
            this.eventManager.SendSystemError(Resources.AlarmQueueFull);
            logger.WarnFormat("The AlarmQueue is full, alarms are beeing dropped.", alarms.Count);
        }

        /// <summary>
        /// Only queues the dropped alarms. They are fired as Cleared on the next FireDroppedAlarms
        /// call, in Add or after a configuration change.
        /// </summary>
        private void TresholdDictionary_droppedItemsHandler(IEnumerable<KeyValuePair<Guid, IAlarm>> droppedAlarms)
        {
            this.AddDroppedAlarms(droppedAlarms);
        }

        private void AddDroppedAlarms(IEnumerable<KeyValuePair<Guid, IAlarm>> droppedAlarms)
        {
            lock (this.lockDroppedAlarmsQueue)
            {
                foreach (KeyValuePair<Guid, IAlarm> alarm in droppedAlarms)
                {
                    this.droppedAlarmsQueue.Enqueue(alarm);
                }
            }
        }

        /// <summary>
        /// Marks every queued alarm as Cleared, fires it to the listeners and logs a Clear
        /// operation, then empties the queue. All of this runs while holding the queue lock.
        /// </summary>
        private void FireDroppedAlarms(Queue<KeyValuePair<Guid, IAlarm>> droppedAlarms)
        {
            lock (this.lockDroppedAlarmsQueue)
            {
                foreach(KeyValuePair<Guid, IAlarm> Dalarm in droppedAlarms)
                {
                    Dalarm.Value.State = AlarmState.Cleared;
                    FireAlarm(Dalarm.Value);
                    this.alarmLogger.Log(AlarmOperation.Clear, Dalarm.Value, null);
                }

                droppedAlarms.Clear();
            }
        }
        #endregion

        #region IAlarmProvider Members

        /// <summary>
        /// Add ignores null and already registered delegates, so a handler is called at most once
        /// per fire. Remove does nothing for an unknown delegate.
        /// </summary>
        event Action<IAlarm> IAlarmProvider.Alarm
        {
            add
            {
                lock (alarmListeners)
                {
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

        /// <summary>
        /// Returns an array copied under the lock, so callers can iterate it while other threads
        /// add or remove alarms.
        /// </summary>
        IEnumerable<IAlarm> IAlarmProvider.Alarms
        {
            get
            {
                lock (alarms)
                {
                    IAlarm[] copy = new IAlarm[this.alarms.Values.Count];
                    this.alarms.Values.CopyTo(copy, 0);
                    return copy;
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the id is not listed.
        /// </summary>
        IAlarm IAlarmProvider.this[Guid alarmId]
        {
            get
            {
                lock (alarms)
                {
                    return alarms.ContainsKey(alarmId) == false ? null : alarms[alarmId];
                }
            }
        }

        #endregion

        #region IAlarmStateChangeService Members

        public ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState)
        {
            return TryChangeState(alarmToChange, requestedState, null);
        }

        /// <summary>
        /// The caller's instance is swapped for the listed alarm with the same id, so the state is
        /// changed on the stored object. An alarm not in the list yields NotFound.
        /// </summary>
        public ChangeStateResult TryChangeState(IAlarm alarmToChange, AlarmState requestedState, UserInfo userInfo)
        {
            alarmToChange = mapToLocalAlarm(alarmToChange);
            if (alarmToChange == null)
            {
                return ChangeStateResult.NotFound;
            }

            logger.DebugFormat("Request to change alarm state | Id: {0}| {1} -> {2}", alarmToChange.Id, alarmToChange.State, requestedState);

            // The verifier is chosen by the alarm's current state, not the requested one. A
            // current state outside the four registered keys makes the Dictionary indexer throw
            // KeyNotFoundException.
            AbstractStateTransitionVerifier verifier = this.strateTransitionVerifiers[alarmToChange.State];

            ChangeStateResult result = verifier.IsStateChangeAllowed(alarmToChange, requestedState);

            if (result == ChangeStateResult.Success)
            {
                ChangeStateOfAlarm(alarmToChange, requestedState, userInfo);
            }
            else
            {
                logger.DebugFormat("State change unsuccessfull | Id: {0}| {1} -> {2} | {3}", alarmToChange.Id, alarmToChange.State, requestedState, result.ToString());
            }

            return result;
        }

        #region IAlarmCommentPublisher Members

        /// <summary>
        /// Sets the comment of the listed alarm with the same id; an alarm that is not in the list is not changed.
        /// </summary>
        public void PublishComment(IAlarm alarm, string comment, UserInfo userInfo)
        {
            alarm = mapToLocalAlarm(alarm);
            if (alarm != null)
            {
                ((Alarm) alarm).Comment = comment;
            }
        }

        #endregion

        /// <summary>
        /// Looks up the listed alarm by id under the list lock and returns null when it is absent.
        /// The passed alarm must not be null, since its Id is read.
        /// </summary>
        private IAlarm mapToLocalAlarm(IAlarm alarm)
        {
            lock (alarms)
            {
                if (alarms.ContainsKey(alarm.Id) == false)
                {
                    logger.Warn("Requested State Change for non existing alarm");
                    return null;
                }
                return alarms[alarm.Id];
            }
        }

        /// <summary>
        /// The state is set and a Cleared alarm is removed from the aggregation controller and the
        /// list, all under the lock. Logging and listener notification happen after the lock is
        /// released.
        /// </summary>
        private void ChangeStateOfAlarm(IAlarm alarmToChange, AlarmState requestedState, UserInfo userInfo)
        {
            lock (alarms)
            {
                ((Alarm) alarmToChange).State = requestedState;
                if (requestedState == AlarmState.Cleared)
                {
                    if (alarmAggregationController != null)
                    {
                        alarmAggregationController.Remove(alarmToChange);
                    }
                    alarms.Remove(alarmToChange.Id);
                }
            }
            alarmLogger.Log(alarmStateToOperation(requestedState), alarmToChange, userInfo);
            FireAlarm(alarmToChange);
        }

        /// <summary>
        /// Maps the new state to the operation that gets logged, for example Active to Raise and
        /// Workflow to StartWorkFlow. Any other state throws ArgumentException.
        /// </summary>
        private static AlarmOperation alarmStateToOperation(AlarmState state)
        {
            switch (state)
            {
                case AlarmState.Accepted:
                    return AlarmOperation.Accept;
                case AlarmState.Active:
                    return AlarmOperation.Raise;
                case AlarmState.Cleared:
                    return AlarmOperation.Clear;
                case AlarmState.Workflow:
                    return AlarmOperation.StartWorkFlow;
                default:
                    throw new ArgumentException("Unknown AlarmState");
            }
        }

        public void Add(IAlarm alarm)
        {
            // if CIE is enabled the alarm is only added to the list if the new alarm
            // opens a new alarm - otherwise it is only added to a linked alarm
            if (alarmAggregationController != null)
            {
                lock (alarms)
                {
                    // After startup has finished, an alarm that is merged into an existing one
                    // returns here. It is then not logged, stored or fired.
                    if (phase == StartPhase.Finished)
                    {
                        var aggregationResult = alarmAggregationController.Aggregate(alarm);
                        if (aggregationResult != AggregationResult.NewAlarm)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // During Bootup, for example while the persister loads saved alarms,
                        // alarms are only registered with the controller and are not aggregated.
                        alarmAggregationController.Register(alarm);
                    }
                }
            }
            if (logger.IsDebugEnabled)
            {
                // Dumps every listed alarm at most once per WriteIntervalMins. With the value 1,
                // calls 30 seconds apart produce one dump per minute.
                if (DateTime.Now - lastLogging >= TimeSpan.FromMinutes(WriteIntervalMins))
                {
                    lastLogging = DateTime.Now;
                    var sb = new StringBuilder("\n------------------------------------------------");
                    lock (alarms)
                    {
                        sb.AppendFormat("\nAlarms in alarm list: {0}", alarms.Count);
                        foreach (var listedAlarm in alarms.Values)
                        {
                            sb.AppendFormat("\nAlarm {0} has state: {1}, timeUTC: {2}, id: {3}",
                                listedAlarm.AlarmSettingItem.Title,
                                listedAlarm.State,
                                listedAlarm.TriggeringEvent.TimeUtc,
                                listedAlarm.Id);
                        }

                        sb.Append("\n------------------------------------------------");
                    }

                    logger.Debug(sb.ToString());
                }
            }
            alarmLogger.Log(AlarmOperation.Create, alarm, null);
            lock (alarms)
            {
                // Adding can push the dictionary over its thresholds. Its drop handler then queues
                // the oldest alarms before the new one is fired.
                alarms.Add(alarm.Id, alarm);
            }
            pcAlarmsCreated.Increment();

            // First fire all alarms that were dropped by the last addition, then the new alarm
            FireDroppedAlarms(this.droppedAlarmsQueue);
            // Checks whether the incoming alarm is among the queued dropped pairs, by comparing
            // each pair's value with it.
            var droppedAlarmContainsIncomingAlarm = Predicates.Contains<KeyValuePair<Guid, IAlarm>>(
                droppedAlarmsQueue,
                Combinators.Concat<KeyValuePair<Guid, IAlarm>, IAlarm, bool>(
                    new Converter<KeyValuePair<Guid, IAlarm>, IAlarm>(Lambdas.Value<Guid, IAlarm>),
                    Binders.UnaryBinder<IAlarm, IAlarm, bool>(
                        new BinaryOperator<IAlarm, IAlarm, bool>(Lambdas.Equals<IAlarm, IAlarm>),
                        alarm)));
            if (droppedAlarmContainsIncomingAlarm)
            {
                // there is no reason to raise the alarm, because we already firing him as cleared
                // we are keeping this as a safeguard; this point will never be reached
                FireAlarm(alarm);
            }

            // Fired as Active after any dropped alarms have been fired as Cleared.
            alarm.State = AlarmState.Active;
            FireAlarm(alarm);
        }

        /// <summary>
        /// The listener count is read without the lock as a shortcut. The listeners are then copied
        /// under the lock and called outside it, so a listener may subscribe or unsubscribe without
        /// deadlocking. An exception from one listener is logged and the rest are still called.
        /// </summary>
        private void FireAlarm(IAlarm alarm)
        {
            logger.DebugFormat("Fire alarm (Id:{0}, State:{1})", alarm.Id, alarm.State);

            if (alarmListeners.Count > 0)
            {
                ICollection<Action<IAlarm>> localListeners = new List<Action<IAlarm>>();
                lock (alarmListeners)
                {
                    foreach (Action<IAlarm> listener in alarmListeners)
                    {
                        localListeners.Add(listener);
                    }
                }

                logger.DebugFormat("Alarm with id {0} received, now dispatching", alarm.Id);
                foreach (Action<IAlarm> localListener in localListeners)
                {
                    try
                    {
                        localListener(alarm);
                    }
                    catch (Exception e)
                    {
                        logger.ErrorFormat("Exception while dispatching Alarm '{0}' to listener '{1}':\n{2}", alarm, localListener.Target, e);
                    }
                }
                
            }
            else
            {
                logger.DebugFormat("Alarm with id {0} received, no listeners", alarm.Id);
            }
        }

        #endregion

        #region IPerformanceItemUser Members

        /// <summary>
        /// Declares the single per-second counter this class uses. Initialize fetches it back by
        /// the same name.
        /// </summary>
        public IEnumerable<PerformanceItemInfo> Counters
        {
            get
            {
                PerformanceItemInfo pcAlarmsPerSec = new PerformanceItemInfo("AlarmList_ItemsCreated",
                    typeof(IProcessedPerSecondPerformanceCounter));
                return new PerformanceItemInfo[] { pcAlarmsPerSec };
            }
        }

        /// <summary>
        /// Replaces the default counter with the provided one and resets it to zero. Increments
        /// made before this call do not reach the provider's counter.
        /// </summary>
        public void Initialize(IPerformanceItemProvider itemProvider)
        {
            pcAlarmsCreated = (IPerformanceCounter)itemProvider["AlarmList_ItemsCreated"];
            pcAlarmsCreated.Value = 0;
        }

        #endregion

        #region IStartAware Members

        /// <summary>
        /// Only a ManuelSilent stop saves the alarms. The finally block sets ShutDown even if Save
        /// throws.
        /// </summary>
        public void StopModule(StartContext context)
        {
            try
            {
                if (context == StartContext.ManuelSilent)
                {
                    phase = StartPhase.PreShutdown;
                    alarmPersister.Save();
                }
            }
            finally
            {
                phase = StartPhase.ShutDown;
            }
        }

        /// <summary>
        /// Startup sets Bootup before loading, so alarms added by Load are registered rather than
        /// aggregated. ConfigurationChange drops alarms that are no longer valid. Every context,
        /// including a failing one, ends in Finished.
        /// </summary>
        public void StartModule(StartContext context)
        {
            try
            {
                if (context == StartContext.Startup)
                {
                    phase = StartPhase.Bootup;
                    alarmPersister.Load();
                }
                else if (context == StartContext.ConfigurationChange)
                {
                    DropInvalidAlarmsAfterConfigChange();
                }
            }
            finally
            {
                phase = StartPhase.Finished;
            }
        }

        /// <summary>
        /// Invalid alarms are collected first and removed after the loop, so the dictionary is not
        /// changed while it is enumerated. They are then fired as Cleared outside the list lock.
        /// </summary>
        private void DropInvalidAlarmsAfterConfigChange()
        {
            List<KeyValuePair<Guid,IAlarm>> alarmsToDrop = new List<KeyValuePair<Guid,IAlarm>>();
            lock (alarms)
            {
                foreach (KeyValuePair<Guid, IAlarm> kvp in alarms)
                {
                    IAlarm alarm = kvp.Value;
                    // An alarm with no triggering event is dropped before the event-type check,
                    // which would otherwise dereference it.
                    if (alarm.TriggeringEvent == null)
                    {
                        logger.WarnFormat("Current alarm '{0}' is invalid after a configuration change and will be dropped because it has no triggering event.", alarm.DisplayName);
                        alarmsToDrop.Add(new KeyValuePair<Guid, IAlarm>(kvp.Key, alarm));
                        continue;
                    }
                    if (HasInvalidEventTypeDataObject(alarm))
                    {
                        logger.WarnFormat(
                            "Current alarm '{0}' is invalid after a configuration change and will be dropped because the associated EventTypeDataObject '{1}' no longer exists (event '{2}' triggered by device '{3}')",
                            alarm.DisplayName,
                            alarm.TriggeringEvent.EventTypeIdString,
                            alarm.TriggeringEvent.Name,
                            alarm.TriggeringEvent.Device == null ? "<null>" : alarm.TriggeringEvent.Device.Name);
                        alarmsToDrop.Add(new KeyValuePair<Guid, IAlarm>(kvp.Key, alarm));
                        continue;
                    }
                }

                foreach (KeyValuePair<Guid, IAlarm> alarmKeyValue in alarmsToDrop)
                {
                    // Removes through the pair overload, which removes the entry only when both
                    // the key and the alarm match.
                    this.alarms.Remove(alarmKeyValue);
                }
            }

            if (alarmsToDrop.Any())
            {
                AddDroppedAlarms(alarmsToDrop);
                FireDroppedAlarms(this.droppedAlarmsQueue);
            }
        }

        /// <summary>
        /// returns true if the alarm references an event type that does no longer exists in the DataStorage
        /// </summary>
        private bool HasInvalidEventTypeDataObject(IAlarm alarm)
        {
            // The event type counts as gone when the object broker returns null for its id.
            object eventType = currentBroker.GetObjectById(alarm.TriggeringEvent.EventTypeId);
            return eventType == null;
        }

        #endregion

        #region IAlarmLoader Members

        public void InitializeModule()
        {
            // Passes this list to the persister twice, once for each of the two roles it expects.
            alarmPersister.Init(this, this);
        }

        #endregion

        #region IAlarmLoader Members

        public void ShutdownModule()
        {
            // The persister is disposed only if it implements IDisposable. Otherwise shutdown does
            // nothing.
            IDisposable disposable = alarmPersister as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        #endregion
    }
}
