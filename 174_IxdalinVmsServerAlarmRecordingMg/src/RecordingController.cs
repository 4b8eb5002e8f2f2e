/*
 * Tracks one entry per alarm in runningRecordings, holding the recording controls that actually
 * started and, for timed recordings, a one-shot stop timer. ProcessAlarm starts the recordings and
 * registers the entry. StopRecording is reached from the timer, from ProcessEvent on a matching
 * state change, or from Stop; it removes the entry under the lock before stopping the devices, so
 * each entry is stopped at most once. Start must run before ProcessAlarm, because only Start and
 * HandleConfigChange create the alarm data factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.PerformanceMonitoring.PerformanceCounter;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using log4net;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Vms;
using ObjectRepository.Vms.Recording;
using IEvent = Ixdalin.Vms.Shared.Events.EventInterfaces.IEvent;
using ServerCamera = Ixdalin.Vms.Core.ICamera;

namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>
    /// Records the cameras of active alarms: for each camera of the alarm's setting marked for recording, the camera's
    /// recording control (the server device of the camera) starts an alarm recording with the alarm's data. The
    /// recording ends after the alarm setting's recording time, or, for "until state change", with the next state
    /// change of the triggering event's device and event type.
    /// </summary>
    internal class RecordingController
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RecordingController));
        private readonly IObjectDiscoveryService objectDiscoveryService;
        private readonly IDeviceConfigurationService deviceConfigurationService;
        private readonly IEventManager evMgr;
        private readonly IPerformanceCounter pcRunningAlarmRecordings;
        private readonly IRecordingSettingsModel recordingSettingsModel;
        /// <summary>
        /// Keyed by alarm id. Every read and write locks the dictionary itself, because timer
        /// callbacks run on pool threads.
        /// </summary>
        private readonly Dictionary<Guid, RecordingEntry> runningRecordings = new Dictionary<Guid, RecordingEntry>();
        private AlarmDataFactory alarmDataFactory;

        public RecordingController(IObjectDiscoveryService objectDiscoveryService, IDeviceConfigurationService deviceConfigurationService, IEventManager evMgr, IPerformanceCounter pcRunningAlarmRecordings, IRecordingSettingsModel recordingSettingsModel)
        {
            this.objectDiscoveryService = objectDiscoveryService;
            this.deviceConfigurationService = deviceConfigurationService;
            this.evMgr = evMgr;
            this.pcRunningAlarmRecordings = pcRunningAlarmRecordings;
            this.recordingSettingsModel = recordingSettingsModel;
        }

        public void Start()
        {
            alarmDataFactory = new AlarmDataFactory(ObjectRepositoryAccess.Current, recordingSettingsModel, evMgr);
            Logger.Info("Alarm recording controller started");
        }

        /// <summary>Stops the running alarm recordings.</summary>
        public void Stop()
        {
            RecordingEntry[] entries;
            lock (runningRecordings)
            {
                // Entries are copied under the lock and stopped outside it. StopRecording removes
                // them from the dictionary, which would break an enumeration of the live Values,
                // and the device calls then run without the lock held.
                entries = runningRecordings.Values.ToArray();
            }

            foreach (var entry in entries)
            {
                StopRecording(entry.AlarmId);
            }

            Logger.Info("Alarm recording controller stopped");
        }

        /// <summary>The alarm data is built on the configuration as it is now.</summary>
        public void HandleConfigChange()
        {
            alarmDataFactory = new AlarmDataFactory(ObjectRepositoryAccess.Current, recordingSettingsModel, evMgr);
        }

        public void ProcessAlarm(IAlarm alarm)
        {
            var setting = alarm.AlarmSettingItem;
            // Only cameras that are marked for recording and have a camera set count; with none,
            // the alarm is logged and ignored.
            var cameras = setting.AlarmCameraSettings.Where(item => item.Recording && item.Camera != null).ToList();
            Logger.InfoFormat("Alarm '{0}' ({1}): {2} camera(s) to record", alarm.DisplayName, alarm.Id, cameras.Count);
            if (cameras.Count == 0)
            {
                return;
            }

            var triggeringEvent = alarm.TriggeringEvent;
            // One entry covers all cameras of the alarm. It keeps the triggering device, event
            // type and event id so that later state changes can be matched.
            var entry = new RecordingEntry(alarm.Id, new LogContainer(triggeringEvent.TimeUtc))
            {
                HasAlarmTimes = setting.OverrideDurationSettings,
                PreAlarmTime = setting.PrealarmDuration,
                PostAlarmTime = setting.PostalarmDuration,
                UntilStateChange = setting.RecordingTime == (int)RecordingTime.UntilStateChange,
                DeviceId = triggeringEvent.Device.Id,
                EventTypeIdString = triggeringEvent.EventTypeIdString,
                TriggeringEventId = triggeringEvent.Id
            };
            foreach (var item in cameras)
            {
                var recordingCtrl = (evMgr.GetDevice(item.Camera.Id) as ServerCamera)?.GetRecordingCtrl();
                if (recordingCtrl == null)
                {
                    Logger.WarnFormat("Camera '{0}' has no recording control: alarm '{1}' is not recorded on it", item.Camera.DisplayName, alarm.DisplayName);
                    continue;
                }

                var data = alarmDataFactory.CreateAlarmData(entry, alarm, new RecordingCamera(item.Camera.Id, false), 0);
                // Only controls that report a started recording are added and counted, so the
                // performance counter goes up once per camera recording.
                if (recordingCtrl.StartAlarmRecording(item.ProtectRecording, data, triggeringEvent.Id))
                {
                    entry.RecordingCtrls.Add(recordingCtrl);
                    pcRunningAlarmRecordings.Increment();
                    Logger.InfoFormat("Alarm recording of camera '{0}' started for alarm '{1}'", item.Camera.DisplayName, alarm.DisplayName);
                }
                else
                {
                    Logger.WarnFormat("Alarm recording of camera '{0}' could not be started for alarm '{1}'", item.Camera.DisplayName, alarm.DisplayName);
                }
            }

            // If no camera started, nothing is tracked and no timer is made.
            if (entry.RecordingCtrls.Count == 0)
            {
                return;
            }

            lock (runningRecordings)
            {
                runningRecordings[alarm.Id] = entry;
            }

            // RecordingTime is in seconds: 30 gives a due time of 30000 ms, and a period of
            // Timeout.Infinite makes the timer fire once. The entry is already in the dictionary,
            // so the timer's stop finds it.
            if (setting.RecordingTime > 0)
            {
                entry.StopTimer = new Timer(state => StopRecording(entry.AlarmId), null, setting.RecordingTime * 1000, Timeout.Infinite);
            }
        }

        /// <summary>A state change of an alarm's triggering device and event type ends its "until state change" recording.</summary>
        public void ProcessEvent(IEvent eventObj)
        {
            // Only state-changed events that have a device can end a recording.
            if (!(eventObj is IStateChangedEvent) || eventObj.Device == null)
            {
                return;
            }

            RecordingEntry[] ended;
            lock (runningRecordings)
            {
                // The triggering event itself is excluded by id, so the state change that raised
                // the alarm does not end its own recording. The device id and the event type must
                // both match.
                ended = runningRecordings.Values.Where(entry => entry.UntilStateChange && entry.TriggeringEventId != eventObj.Id
                    && entry.DeviceId == eventObj.Device.Id && entry.EventTypeIdString == eventObj.EventTypeIdString).ToArray();
            }

            foreach (var entry in ended)
            {
                StopRecording(entry.AlarmId);
            }
        }

        private void StopRecording(Guid alarmId)
        {
            RecordingEntry entry;
            lock (runningRecordings)
            {
                // Lookup and removal happen under one lock: when the timer and a state change
                // race, only the first one gets the entry and the other returns.
                if (!runningRecordings.TryGetValue(alarmId, out entry))
                {
                    return;
                }

                runningRecordings.Remove(alarmId);
            }

            // Disposing the timer cancels a pending stop when the recording ended early, for
            // example through Stop or a state change.
            entry.StopTimer?.Dispose();
            foreach (var recordingCtrl in entry.RecordingCtrls)
            {
                recordingCtrl.StopAlarmRecording();
                // Decrements once per started control, matching the increment in ProcessAlarm.
                pcRunningAlarmRecordings.Decrement();
            }

            Logger.InfoFormat("Alarm recording of alarm {0} stopped ({1} camera(s))", alarmId, entry.RecordingCtrls.Count);
        }
    }
}
