using System;

namespace Ixdalin.Vms.Core.EventTreeDefines
{
    /// <summary>
    /// Where an event type sits in the event tree: the image of its event group, the resource key and
    /// resource of its localized name (looked up in the assembly of ResourceType), and the alarm, logbook
    /// and script defaults of new event types of it (EventTypePropertiesProvider).
    /// </summary>
    public class EventTreeLocation
    {
        public EventTreeLocation(
            string eventGroupImageName,
            string localizedNameKey,
            string resourceBaseName,
            Type resourceType,
            CreateAlarm createAlarm = default(CreateAlarm),
            CreateEventLogEntry createEventLogEntry = default(CreateEventLogEntry),
            ExecuteScript executeScript = default(ExecuteScript))
        {
            EventGroupImageName = eventGroupImageName;
            LocalizedNameKey = localizedNameKey;
            ResourceBaseName = resourceBaseName;
            ResourceType = resourceType;
            CreateAlarm = createAlarm;
            CreateEventLogEntry = createEventLogEntry;
            ExecuteScript = executeScript;
        }

        public string EventGroupImageName { get; private set; }

        public string LocalizedNameKey { get; private set; }

        public string ResourceBaseName { get; private set; }

        public Type ResourceType { get; private set; }

        public CreateAlarm CreateAlarm { get; private set; }

        public CreateEventLogEntry CreateEventLogEntry { get; private set; }

        public ExecuteScript ExecuteScript { get; private set; }
    }

    /// <summary>
    /// Alarm settings a new alarm of an event type starts with, where the type has its own
    /// (face recognition: aggregate into the open alarm, title and colour of the default subject group).
    /// </summary>
    public class DefaultAlarmSettings
    {
        public bool AggregateEventsIntoExistingAlarm { get; set; }

        public string AlarmTitle { get; set; }

        /// <summary>Colour as ARGB value (Color.ToArgb).</summary>
        public int AlarmColor { get; set; }
    }

    /// <summary>
    /// Properties of one event type as registered in EventTypePropertiesProvider.
    /// </summary>
    public interface IEventTypeDescriptor
    {
        string EventTypeId { get; }

        string OrMemberName { get; }

        string LocalizedName { get; }

        EventTreeLocation EventTreeLocation { get; }

        bool AcceptsAdditionalData { get; }

        bool HasOnvifEventDefinition { get; }

        DefaultAlarmSettings DefaultAlarmSettings { get; }

        int? DefaultDebounceTimeOverride { get; }
    }
}
