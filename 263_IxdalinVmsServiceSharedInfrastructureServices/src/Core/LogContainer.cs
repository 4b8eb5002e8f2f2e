using System;
using System.Collections.Generic;
using Ixdalin.Vms.Server.LogBook;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// One logbook entry: the event data plus the additional data (name/value pairs), the devices
    /// involved and the cameras the event triggered. Sources of events (devices, simulators) create it
    /// with the time of the event and add their data; the logbook writes it to the database.
    /// </summary>
    [Serializable]
    public class LogContainer : EventData
    {
        private Dictionary<string, string> aditionalData;
        private readonly List<LogDevice> devices = new List<LogDevice>();
        private readonly List<LogCameraTriggered> camerasTriggered = new List<LogCameraTriggered>();

        public LogContainer(DateTime timeUtc)
        {
            EventGuid = Guid.NewGuid();
            EventTimeUtc = timeUtc;
            LoggingTimeUtc = timeUtc;
        }

        /// <summary>
        /// The additional data by attribute name; null as long as nothing was added.
        /// </summary>
        public IDictionary<string, string> AditionalData
        {
            get { return aditionalData; }
        }

        /// <summary>
        /// All additional data; empty (never null) when there is none.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> AllData
        {
            get { return aditionalData ?? new Dictionary<string, string>(); }
        }

        /// <summary>
        /// Sets the event's detail text.
        /// </summary>
        public void SetEventParams(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Adds or replaces one additional data value.
        /// </summary>
        public void AddAdditionalData(string name, string value)
        {
            if (aditionalData == null)
            {
                aditionalData = new Dictionary<string, string>();
            }
            aditionalData[name] = value;
        }

        /// <summary>
        /// Adds a value cut to at most maxLength characters.
        /// </summary>
        public void AddAdditionalData(string name, string value, int maxLength)
        {
            AddAdditionalData(name, value != null && value.Length > maxLength ? value.Substring(0, maxLength) : value);
        }

        /// <summary>
        /// Adds the text of a value (e.g. a StringBuilder).
        /// </summary>
        public void AddAdditionalData(string name, object value)
        {
            AddAdditionalData(name, value == null ? null : value.ToString());
        }

        public void AddDevice(LogDevice device)
        {
            devices.Add(device);
        }

        public void AddCameraTriggered(LogCameraTriggered camera)
        {
            camerasTriggered.Add(camera);
        }

        public IEnumerable<LogDevice> GetDevices()
        {
            return devices;
        }

        public IEnumerable<LogCameraTriggered> GetCamerasTriggered()
        {
            return camerasTriggered;
        }
    }

    /// <summary>
    /// The logbook entry of an alarm: the triggering event's data plus the alarm's own fields.
    /// </summary>
    [Serializable]
    public class LogAlarmContainer : LogContainer
    {
        public LogAlarmContainer(DateTime timeUtc)
            : base(timeUtc)
        {
        }

        public Guid Alarmguid { get; set; }

        public int AlarmPriority { get; set; }

        public int AlarmState { get; set; }

        public string Title { get; set; }

        public bool AutoClear { get; set; }

        public bool ForceWorkflow { get; set; }

        public bool RecordOnly { get; set; }
    }

    /// <summary>
    /// A device named in a logbook entry.
    /// </summary>
    [Serializable]
    public class LogDevice
    {
        public LogDevice(Guid guid, string text)
        {
            Guid = guid;
            Text = text;
        }

        public Guid Guid { get; private set; }

        public string Text { get; private set; }
    }

    /// <summary>
    /// A camera an event triggered (recording), named in a logbook entry.
    /// </summary>
    [Serializable]
    public class LogCameraTriggered
    {
        public LogCameraTriggered(Guid guid, string text)
        {
            Guid = guid;
            Text = text;
        }

        public Guid Guid { get; private set; }

        public string Text { get; private set; }
    }
}

namespace Ixdalin.Vms.Server.LogBook
{
    /// <summary>
    /// The event part of a logbook entry. It sits in this namespace (the logbook's, where it is read)
    /// rather than in Ixdalin.Vms.Core, because Ixdalin.Vms.SDK has its own EventData that server
    /// plug-ins use together with Ixdalin.Vms.Core.
    /// </summary>
    [Serializable]
    public abstract class EventData
    {
        public Guid EventGuid { get; set; }

        /// <summary>The event this one follows from (empty if none).</summary>
        public Guid OriginatingEventGuid { get; set; }

        public string EventName { get; set; }

        public string LocalizedEventName { get; set; }

        /// <summary>The name of the event's type (its interface), the key of the event map.</summary>
        public string EventInterfaceType { get; set; }

        public DateTime EventTimeUtc { get; set; }

        /// <summary>Offset of the event's local time zone from UTC, in ticks.</summary>
        public long EventTimeZoneDiffTicks { get; set; }

        public DateTime LoggingTimeUtc { get; set; }

        /// <summary>The new state of a state event, as text.</summary>
        public string StateValue { get; set; }

        public string Text { get; set; }

        public string UserName { get; set; }

        /// <summary>Whether the event started a camera recording.</summary>
        public bool CameraRecording { get; set; }
    }
}
