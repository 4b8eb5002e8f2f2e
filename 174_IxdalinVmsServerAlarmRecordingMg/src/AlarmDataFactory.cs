/*
 * Builds AlarmData records for alarm recordings and attaches a JSON byte array of the triggering
 * event's metadata when that event carries any. The overload that takes a recording entry looks
 * the camera up through the object broker. It adds no metadata for cameras under an NVR or for IDs
 * that don't resolve to a camera. It takes pre- and post-alarm times from the stored entry when
 * buffered recording is on, and otherwise from the recording settings of the currently active
 * schedule. Both overloads go through CreateAdditionalDataByteArray, which filters the fields,
 * extends post-alarm times by the alarm duration and caps the JSON at 4000 bytes. Truncation
 * warnings from both overloads share one TraceAccumulator key and so fall in the same one-minute
 * window.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.AdditionalData;
using Ixdalin.Vms.Shared.AdditionalData.Support;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms.Recording;
using IEvent = Ixdalin.Vms.Shared.Events.EventInterfaces.IEvent;
namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>
    /// Alarm data factory responsible to create alarm data objects.
    /// </summary>
    internal class AlarmDataFactory
    {
        private readonly IObjectBroker broker;
        private readonly IRecordingSettingsModel recordingSettingsModel;
        private readonly IEventManager eventManager;
        /// <summary>
        /// Upper bound in bytes for the serialized JSON; larger payloads are cut and reported
        /// through hasBeenTruncated.
        /// </summary>
        private const int MaxAdditionalDataBytes = 4000;
        private readonly TraceAccumulator traceAccumulator = new TraceAccumulator();
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmDataFactory"/> class.
        /// </summary>
        /// <param name="broker">Provides access to objects.</param>
        /// <param name="recordingSettingsModel">The settings of the model elements of the recording.</param>
        /// <param name="eventManager">Event manager used to promote errors.</param>
        public AlarmDataFactory(
            IObjectBroker broker,
            IRecordingSettingsModel recordingSettingsModel,
            IEventManager eventManager)
        {
            this.broker = broker;
            this.recordingSettingsModel = recordingSettingsModel;
            this.eventManager = eventManager;
        }
        /// <summary>
        /// Creates the alarm data for a retrieved recording entry.
        /// The recording entry must contain log containers about pre- and post alarm times.
        /// Also additional data with the referring pre- and post alarm times are returned.
        /// </summary>
        /// <param name="recordingEntry">The recording entry (database) which contains all informations about this alarm recording.</param>
        /// <param name="alarm">The alarm to use.</param>
        /// <param name="recCam">The recording camera instance.</param>
        /// <param name="alarmDurationInSeconds">How long the primary alarm persisted in seconds.</param>
        /// <returns>A new created alarm data object.</returns>
        public AlarmData CreateAlarmData(RecordingEntry recordingEntry, IAlarm alarm, RecordingCamera recCam, int alarmDurationInSeconds)
        {
            var deviceEventTypeId = alarm.TriggeringEvent.EventTypeId;
            byte[] additionalData = null;
            bool useFormerAlarmTimes = false;
            // Yields null when the ID does not resolve to a CameraDataObject; then, as for NVR
            // cameras, the alarm is built without additional data.
            var recordingCamera = broker.GetObjectById(recCam.CameraId) as CameraDataObject;
            if (recordingCamera != null && !IsNvrCamera(recordingCamera))
            {
                int? preAlarmTime;
                int? postAlarmTime;
                int? secondaryPreAlarmTime = null;
                int? secondaryPostAlarmTime = null;
                // Buffered recording with times already stored on the entry reuses those times,
                // and the secondary times stay null in that case. Otherwise the times come from
                // the active schedule's settings and may all stay null if no settings match.
                if (recCam.BufferedRecordingEnabled && recordingEntry.HasAlarmTimes)
                {
                    preAlarmTime = recordingEntry.PreAlarmTime;
                    postAlarmTime = recordingEntry.PostAlarmTime;
                    useFormerAlarmTimes = true;
                }
                else
                {
                    GetAlarmTimesFromRecordingSettings(
                        recordingCamera, out preAlarmTime, out postAlarmTime, out secondaryPreAlarmTime, out secondaryPostAlarmTime);
                }
                bool hasBeenTruncated;
                // Example: postAlarmTime 10 and alarmDurationInSeconds 25 give a PostAlarmTime of
                // 35 in the JSON, while a null post time stays null.
                additionalData = CreateAdditionalDataByteArray(
                    recordingEntry.LogContainer,
                    alarm.TriggeringEvent,
                    preAlarmTime,
                    postAlarmTime,
                    secondaryPreAlarmTime,
                    secondaryPostAlarmTime,
                    alarmDurationInSeconds,
                    out hasBeenTruncated);
                int cmc;
                // The warning is sent only when AccumulateTrace returns false, which lets the
                // one-minute window hold back repeats; cmc carries the accumulator's count into
                // the message.
                if (hasBeenTruncated &&
                    !this.traceAccumulator.AccumulateTrace("AdditionalDataTruncated", TimeSpan.FromMinutes(1), out cmc))
                {
                    var message = string.Format(Resources.Resources.AdditionalDataExceedsMaximumSize, alarm.DisplayName ?? string.Empty, cmc);
                    this.eventManager.SendSystemWarning(message);
                }
            }
            // Built for every alarm, also when additionalData stayed null.
            var alarmData = new AlarmData(recordingEntry.AlarmId, deviceEventTypeId, alarm.TriggeringEvent.Device.Id, recordingEntry.LogContainer, additionalData);
            // Only in the buffered case are the stored times also set on AlarmData itself;
            // otherwise its PreAlarmTime and PostAlarmTime are left as the constructor sets them.
            if (useFormerAlarmTimes)
            {
                alarmData.PreAlarmTime = recordingEntry.PreAlarmTime;
                alarmData.PostAlarmTime = recordingEntry.PostAlarmTime;
            }
            return alarmData;
        }
        /// <summary>
        /// Creates the alarm data for a recording entry. The base of the recording entry is a triggering event.
        /// The recording entry must contain log containers about pre- and post alarm times.
        /// </summary>
        /// <param name="triggeringEvent">The event which forces to create the associated alarm.</param>
        /// <param name="logContainer">Contains the pre- and post alarm times.</param>
        /// <returns>The created alarm data.</returns>
        public AlarmData CreateAlarmData(IEvent triggeringEvent, LogContainer logContainer)
        {
            // Passes no alarm times and a duration of 0, so all four times in the JSON are null
            // and only the filtered fields and the event and device identity are written.
            bool hasBeenTruncated;
            var additionalData = CreateAdditionalDataByteArray(
                logContainer,
                triggeringEvent,
                null,
                null,
                null,
                null,
                0,
                out hasBeenTruncated);
            int cmc;
            if (hasBeenTruncated &&
                !traceAccumulator.AccumulateTrace("AdditionalDataTruncated", TimeSpan.FromMinutes(1), out cmc))
            {
                var message = string.Format(Resources.Resources.AdditionalDataExceedsMaximumSize, triggeringEvent.Name ?? string.Empty, cmc);
                eventManager.SendSystemWarning(message);
            }
            // The event's own Id serves as the alarm ID here, where the other overload uses
            // recordingEntry.AlarmId.
            return new AlarmData(triggeringEvent.Id, triggeringEvent.EventTypeId, triggeringEvent.Device.Id, logContainer, additionalData);
        }
        private void GetAlarmTimesFromRecordingSettings(
            CameraDataObject recordingCamera,
            out int? preAlarmTime,
            out int? postAlarmTime,
            out int? secondaryPreAlarmTime,
            out int? secondaryPostAlarmTime)
        {
            // All outputs start as null, so callers see null for any stream whose settings are
            // absent.
            preAlarmTime = postAlarmTime = secondaryPreAlarmTime = secondaryPostAlarmTime = null;
            var activeSchedule = GetActiveRecordingSchedule();
            var vcsCamera = this.recordingSettingsModel.Camera(recordingCamera);
            if (vcsCamera != null)
            {
                foreach (var recordingSettings in vcsCamera.RecordingSettings)
                {
                    // Only the first settings entry bound to the active schedule is used; the loop
                    // breaks after it even if its primary or secondary part is null.
                    if (recordingSettings.Schedule.DataObjectId == activeSchedule)
                    {
                        if (!recordingSettings.Primary.IsNull)
                        {
                            preAlarmTime = recordingSettings.Primary.PreAlarmRecordingDuration;
                            postAlarmTime = recordingSettings.Primary.PostAlarmRecordingDuration;
                        }
                        if (!recordingSettings.Secondary.IsNull)
                        {
                            secondaryPreAlarmTime = recordingSettings.Secondary.PreAlarmRecordingDuration;
                            secondaryPostAlarmTime = recordingSettings.Secondary.PostAlarmRecordingDuration;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the ID of the first schedule, in extent order, whose device reports IsActive
        /// greater than 0 at the current UTC time, or Guid.Empty when none does. Schedules that the
        /// event manager can't resolve to an ISchedule are skipped.
        /// </summary>
        private Guid GetActiveRecordingSchedule()
        {
            var scheduleExtent = this.broker[typeof(RecordingScheduleDataObject)];
            foreach (RecordingScheduleDataObject schedule in scheduleExtent)
            {
                var device = this.eventManager.GetDevice(schedule.Id) as ISchedule;
                if (device != null && device.IsActive(DateTime.UtcNow) > 0)
                {
                    return schedule.Id;
                }
            }
            return Guid.Empty;
        }
        /// <summary>
        /// True only when the camera's parent is an encoder device whose own parent is an NVR; a
        /// null camera or any other parent chain yields false.
        /// </summary>
        internal static bool IsNvrCamera(CameraDataObject camera)
        {
            if (camera == null)
            {
                return false;
            }
            var encoderDeviceDataObject = camera.Parent as EncoderDeviceDataObject;
            var nvrDataObject = encoderDeviceDataObject?.Parent as NVRDataObject;
            return nvrDataObject != null;
        }
        private static byte[] CreateAdditionalDataByteArray(
            LogContainer logContainer,
            IEvent triggeringEvent,
            int? preAlarmTime,
            int? postAlarmTime,
            int? secondaryPreAlarmTime,
            int? secondaryPostAlarmTimeout,
            int alarmDurationInSeconds,
            out bool hasBeenTruncated)
        {
            // Set first so that every early return reports no truncation.
            hasBeenTruncated = false;
            // Only IMetaDataEvent triggers carry metadata; for other events, or when the log
            // container or its data is null, no byte array is produced.
            if (!HasAdditionalData(triggeringEvent))
            {
                return null;
            }
            if (logContainer == null || logContainer.AditionalData == null)
            {
                return null;
            }
            // Keeps only the attributes that AttributeInfoProvider allows in recordings; if none
            // are left, null is returned instead of an empty JSON.
            var filteredAdditionalData = new Dictionary<string, string>();
            foreach (var pair in logContainer.AditionalData)
            {
                if (AttributeInfoProvider.IsAttributeAllowedInRecordings(pair.Key))
                {
                    filteredAdditionalData.Add(pair.Key, pair.Value);
                }
            }
            if (filteredAdditionalData.Count == 0)
            {
                return null;
            }
            // Each post-alarm time is extended by the alarm duration, so the written window covers
            // the whole time the alarm persisted; null times stay null.
            AdditionalDataItem additionalDataItem = new AdditionalDataItem
            {
                DeviceName = triggeringEvent.Device.Name,
                EventName = triggeringEvent.Name,
                _EventId = triggeringEvent.Id,
                _DeviceId = triggeringEvent.Device.Id,
                _EventTypeId = triggeringEvent.EventTypeIdString,
                _DeviceTypeId = triggeringEvent.Device.QualifiedTypeName,
                PreAlarmTime = preAlarmTime,
                PostAlarmTime = (postAlarmTime == null ? null : postAlarmTime + alarmDurationInSeconds),
                PreAlarmTime2 = secondaryPreAlarmTime,
                PostAlarmTime2 = (secondaryPostAlarmTimeout == null ? null : secondaryPostAlarmTimeout + alarmDurationInSeconds),
                Fields = filteredAdditionalData
            };
            // Serializes to at most MaxAdditionalDataBytes bytes and reports through
            // hasBeenTruncated whether content was cut.
            return additionalDataItem.CreateJsonByteArray(MaxAdditionalDataBytes, out hasBeenTruncated);
        }
        private static bool HasAdditionalData(IEvent obj)
        {
            return obj is IMetaDataEvent;
        }
    }
}
