using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server.AlarmRecordingMgr
{
    /// <summary>
    /// One running alarm recording: the alarm, the event data it started with, the alarm's own pre- and post-alarm
    /// times (where its setting overrides the cameras' ones), and the recording controls of its cameras.
    /// </summary>
    internal class RecordingEntry
    {
        public RecordingEntry(Guid alarmId, LogContainer logContainer)
        {
            AlarmId = alarmId;
            LogContainer = logContainer;
        }

        public Guid AlarmId { get; }

        public LogContainer LogContainer { get; }

        public bool HasAlarmTimes { get; set; }

        public int PreAlarmTime { get; set; }

        public int PostAlarmTime { get; set; }

        /// <summary>The recording ends with the next state change of its triggering event's device.</summary>
        public bool UntilStateChange { get; set; }

        public Guid DeviceId { get; set; }

        public string EventTypeIdString { get; set; }

        public Guid TriggeringEventId { get; set; }

        /// <summary>Ends a recording of a fixed duration.</summary>
        public Timer StopTimer { get; set; }

        public IList<IRecordingCtrl> RecordingCtrls { get; } = new List<IRecordingCtrl>();
    }

    /// <summary>A camera an alarm records, as the alarm data factory reads it.</summary>
    internal class RecordingCamera
    {
        public RecordingCamera(Guid cameraId, bool bufferedRecordingEnabled)
        {
            CameraId = cameraId;
            BufferedRecordingEnabled = bufferedRecordingEnabled;
        }

        public Guid CameraId { get; }

        public bool BufferedRecordingEnabled { get; }
    }
}
