using System;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// What an alarm recording is started with: the alarm, its event type and device, the event's data (log container)
    /// and the additional data written into the recording; the pre- and post-alarm times where the recording keeps
    /// the ones it started with.
    /// </summary>
    [Serializable]
    public class AlarmData
    {
        public AlarmData(Guid alarmId, Guid eventTypeId, Guid deviceId, object eventData, byte[] additionalData)
        {
            AlarmId = alarmId;
            EventTypeId = eventTypeId;
            DeviceId = deviceId;
            EventData = eventData;
            AdditionalData = additionalData;
        }

        /// <summary>A recording started by hand (no event): the alarm and what started it (e.g. "Keyboard").</summary>
        public AlarmData(Guid alarmId, object eventData)
            : this(alarmId, Guid.Empty, Guid.Empty, eventData, null)
        {
        }

        public Guid AlarmId { get; }

        public Guid EventTypeId { get; }

        public Guid DeviceId { get; }

        public object EventData { get; }

        public byte[] AdditionalData { get; }

        public int PreAlarmTime { get; set; }

        public int PostAlarmTime { get; set; }
    }
}
