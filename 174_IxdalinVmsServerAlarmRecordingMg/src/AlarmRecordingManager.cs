/*
 * Hosts the alarm recording module. On start it subscribes to the alarm and event providers and
 * builds a RecordingController and an AlarmOptionsController; on stop it unsubscribes and tears
 * both down. Active alarms go first to the options controller and then to the recording
 * controller, while every event goes only to the recording controller. The IStartAware hooks map
 * the host's lifecycle onto Start and Stop: initialization starts, a configuration change stops
 * before and starts plus restarts after, and shutdown stops. Exceptions from start, stop and the
 * handlers are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using log4net;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.PerformanceMonitoring;
using Ixdalin.PerformanceMonitoring.PerformanceCounter;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Email;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Vms.Recording;
using IEvent = Ixdalin.Vms.Shared.Events.EventInterfaces.IEvent;
namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>
    /// Alarm recording manager.
    /// </summary>
    internal class AlarmRecordingManager : IPerformanceItemUser, IStartAware
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmRecordingManager));
        /// <summary>
        /// Named from IStartAware's full name plus ".Imp" and used only by the lifecycle hooks
        /// below.
        /// </summary>
        private static readonly ILog lifeCycleLogger = LogManager.GetLogger(typeof(IStartAware).FullName + ".Imp");
        private readonly IEventProvider eventProvider;
        private readonly IAlarmProvider alarmProvider;
        /// <summary>
        /// Recreated by every Start and set to null by Stop, so the handlers and Restart depend on
        /// Start having run.
        /// </summary>
        private RecordingController recordingController;
        private AlarmOptionsController alarmOptionsController;
        private readonly IAlarmStateChangeService alarmStateChangeService;
        private readonly IObjectDiscoveryService objectDiscoveryService;
        private readonly IDeviceConfigurationService deviceConfigurationService;
        private readonly IEventManager evMgr;
        private readonly IRecordingSettingsModel recordingSettingsModel;
        private readonly IEmailClientProvider emailClientProvider;
        /// <summary>
        /// Taken from AlarmListSize in the constructor and used to size the options controller's
        /// command queues.
        /// </summary>
        private readonly int maxAlarmsInList;
        /// <summary>
        /// Placeholder until IPerformanceItemUser.Initialize swaps in the provider's counter; Start
        /// hands the instance current at that moment to RecordingController.
        /// </summary>
        private IPerformanceCounter pcRunningAlarmRecordings = new DefaultPerformanceCounter();
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmRecordingManager"/> class.
        /// </summary>
        /// <param name="alarmProvider">Provider for filtered alarms.</param>
        /// <param name="eventProvider">Provides all events.</param>
        /// <param name="alarmStateChangeService">The alarm state change service.</param>
        /// <param name="objectDiscoveryService">The object discovery service.</param>
        /// <param name="deviceConfigurationService">The device configuration service.</param>
        /// <param name="evMgr">Delivers the event manager.</param>
        /// <param name="alarmListSize">Alarm list size - max. number of alarms in the alarm list.</param>
        /// <param name="recordingSettingsModel">The settings of the model elements of the recording.</param>
        /// <param name="emailClientProvider">Email client provider interface.</param>
        public AlarmRecordingManager(
            IAlarmProvider alarmProvider,
            IEventProvider eventProvider,
            IAlarmStateChangeService alarmStateChangeService,
            IObjectDiscoveryService objectDiscoveryService,
            IDeviceConfigurationService deviceConfigurationService,
            IEventManager evMgr,
            AlarmListSize alarmListSize,
            IRecordingSettingsModel recordingSettingsModel,
            IEmailClientProvider emailClientProvider)
        {
            this.alarmProvider = alarmProvider;
            this.eventProvider = eventProvider;
            this.alarmStateChangeService = alarmStateChangeService;
            this.objectDiscoveryService = objectDiscoveryService;
            this.deviceConfigurationService = deviceConfigurationService;
            this.evMgr = evMgr;
            maxAlarmsInList = alarmListSize.MaxAlarmsInList;
            this.recordingSettingsModel = recordingSettingsModel;
            this.emailClientProvider = emailClientProvider;
        }
        /// <summary>
        /// Start the alarm recording service (register event handlers, create and start the controllers).
        /// </summary>
        public void Start()
        {
            // Handlers are attached before the controllers are created; a failure anywhere in this
            // block is logged and not rethrown.
            try
            {
                this.alarmProvider.Alarm += alarmProvider_Alarm;
                this.eventProvider.Event += this.EventManager_Event;
                recordingController = new RecordingController(this.objectDiscoveryService, this.deviceConfigurationService, this.evMgr, pcRunningAlarmRecordings, recordingSettingsModel);
                recordingController.Start();
                this.alarmOptionsController = new AlarmOptionsController(this.emailClientProvider, this.maxAlarmsInList);
                this.alarmOptionsController.Start();
            }
            catch (Exception ex)
            {
                AlarmRecordingManager.Logger.Error("Exception when starting the alarm recording service for processing alarm recording requests!", ex);
            }
        }
        /// <summary>
        /// Lets the recording controller handle a configuration change.
        /// </summary>
        public void Restart()
        {
            // might be the case that all settings (schedule, cameras, recording device), needed for recording are already known
            recordingController.HandleConfigChange();
        }
        /// <summary>
        /// Stop the alarm recording service (release resources).
        /// </summary>
        public void Stop()
        {
            try
            {
                // Unsubscribing first keeps new alarms and events from reaching the controllers
                // while they are stopped.
                this.alarmProvider.Alarm -= alarmProvider_Alarm;
                this.eventProvider.Event -= this.EventManager_Event;
                recordingController.Stop();
                recordingController = null;
                this.alarmOptionsController.Stop();
                this.alarmOptionsController = null;
                // Resets the counter shared with RecordingController to 0.
                pcRunningAlarmRecordings.Value = 0;
            }
            catch (Exception ex)
            {
                AlarmRecordingManager.Logger.Error("Exception when stopping the alarm recording service for processing alarm recording requests!", ex);
            }
        }
        private void alarmProvider_Alarm(IAlarm alarm)
        {
            // Accepted alarms set to record only are moved straight to Cleared; they then drop out
            // at the Active check below.
            if (alarm.State == AlarmState.Accepted
                && alarm.AlarmSettingItem.IsRecordOnly)
            {
                this.alarmStateChangeService.TryChangeState(alarm, AlarmState.Cleared);
            }
            // Only alarms in the Active state trigger options and recording.
            if (alarm.State != AlarmState.Active)
            {
                return;
            }
            // Options run before recording inside one try, so an exception from the options step
            // also skips recording for that alarm.
            try
            {
                this.alarmOptionsController.ProcessAlarmOptions(alarm);
                recordingController.ProcessAlarm(alarm);
            }
            catch (Exception ex)
            {
                AlarmRecordingManager.Logger.Error("Exception when processing event and alarm notifications!", ex);
            }
        }
        private void EventManager_Event(IEvent eventObj)
        {
            try
            {
                // Forwards every provider event unfiltered; exceptions are logged here, so they
                // don't propagate back into the provider's dispatch.
                recordingController.ProcessEvent(eventObj);
            }
            catch (Exception ex)
            {
                AlarmRecordingManager.Logger.Error("Exception when processing event and alarm notifications!", ex);
            }
        }
        #region IPerformanceItemUser
        /// <summary>
        /// Declares the single counter name that Initialize later looks up in the provider.
        /// </summary>
        IEnumerable<PerformanceItemInfo> IPerformanceItemUser.Counters => new PerformanceItemInfo[]
        {
            new PerformanceItemInfo("AlarmRecordingMgr_RunningRecordings", typeof(INumberOfItemsPerformanceCounter))
        };
        void IPerformanceItemUser.Initialize(IPerformanceItemProvider itemProvider)
        {
            // Replaces the placeholder counter with the provider's and starts it at 0.
            pcRunningAlarmRecordings = (IPerformanceCounter)itemProvider["AlarmRecordingMgr_RunningRecordings"];
            pcRunningAlarmRecordings.Value = 0;
        }
        #endregion
        #region IStartAware implementation
        public void InitializeModule()
        {
            lifeCycleLogger.Info("Processing InitializeModule...");
            // Initialization starts the service directly, while StartModule acts only on
            // configuration changes.
            Start();
            lifeCycleLogger.Info("Processing InitializeModule done.");
        }
        public void StartModule(StartContext context)
        {
            // After a configuration change Start rebuilds the controllers that StopModule released,
            // then Restart handles the change.
            if (context == StartContext.ConfigurationChanged)
            {
                lifeCycleLogger.Info("Processing StartModule...");
                Start();
                Restart();
                lifeCycleLogger.Info("Processing StartModule done.");
            }
        }
        public void StopModule(StartContext context)
        {
            // Stop runs here only before a configuration change; shutdown stops in ShutdownModule.
            if (context == StartContext.ConfigurationChanging)
            {
                lifeCycleLogger.Info("Processing StopModule...");
                Stop();
                lifeCycleLogger.Info("Processing StopModule done.");
            }
        }
        public void ShutdownModule()
        {
            // Release the handlers and controllers
            lifeCycleLogger.Info("Processing ShutdownModule...");
            Stop();
            lifeCycleLogger.Info("Processing ShutdownModule done.");
        }
        #endregion
    }
}
