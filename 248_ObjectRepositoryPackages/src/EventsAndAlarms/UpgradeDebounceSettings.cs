/*
 * Chooses a default debounce time for each event type from per-device, per-state-condition
 * settings, and records the devices that differ as separate debounce items. The calls must come in
 * order: device lists per event type first, then state conditions, which seed every event type and
 * device pair with the standard time, then existing device mappings, which overwrite those seeds
 * with their rounded minimum event time, and finally Upgrade. Upgrade writes the chosen time onto
 * each event type and hands a SpecialDebounceItemDataObject for each deviating device to the
 * broker.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using log4net;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.EventsAndAlarms;

/// <summary>
///     Class for upgrade the debounce settings for old debounce settings.
/// </summary>
internal class UpgradeDebounceSettings
{
    private static readonly ILog Logger = LogManager.GetLogger(typeof(UpgradeDebounceSettings));
    private readonly IAddRemoveBroker broker;
    /// <summary>
    /// Device list per event type; the list passed in is stored as given, and a later Add for the
    /// same event type replaces it.
    /// </summary>
    private readonly Dictionary<EventTypeDataObject, List<CoreDataObject>> devices = new();

    /// <summary>
    /// For each event type and device, the debounce time per state condition id; Upgrade reduces
    /// each inner dictionary to its largest value.
    /// </summary>
    private readonly Dictionary<MappingKey, Dictionary<Guid, int>> mappings
        = new();

    private readonly int standardDebounceTime;

    public UpgradeDebounceSettings(int standDebounceTime, IAddRemoveBroker broker)
    {
        this.broker = broker;
        standardDebounceTime = standDebounceTime;
    }

    public void Add(EventTypeDataObject eventTypeDo, List<CoreDataObject> devicesList)
    {
        if (!devices.ContainsKey(eventTypeDo))
        {
            devices.Add(eventTypeDo, devicesList);
            return;
        }

        devices[eventTypeDo] = devicesList;
    }

    public void Add(EventTypeDataObject eventTypeDo, EventStateConditionDataObject stateConditionDo)
    {
        List<CoreDataObject> devicesList;
        // Event types never registered with a device list are skipped silently, so no seeds are
        // created for them.
        if (devices.TryGetValue(eventTypeDo, out devicesList))
        {
            foreach (var device in devicesList)
            {
                var mappingKey = new MappingKey(eventTypeDo, device);
                Dictionary<Guid, int> eventConditionMappings;
                if (!mappings.TryGetValue(mappingKey, out eventConditionMappings))
                {
                    eventConditionMappings = new Dictionary<Guid, int>();
                    mappings.Add(mappingKey, eventConditionMappings);
                }

                // Dictionary.Add throws if the same state condition is added twice for one event
                // type and device.
                eventConditionMappings.Add(stateConditionDo.Id, standardDebounceTime);
            }
        }
    }

    public void Add(DeviceEventMappingDataObject mapping)
    {
        var mappingKey = new MappingKey(mapping.EventStateCondition.EventType, mapping.Device);
        // The indexer throws KeyNotFoundException when no state condition of this event type was
        // seeded for this device, so the seeding Add overloads must run first; the assignment
        // below, by contrast, inserts a state condition id not yet present.
        var eventConditionMappings = mappings[mappingKey];
        // Round up to a multiple of 100: “1050” becomes “1100”, but “2000” stays “2000”.
        eventConditionMappings[mapping.EventStateCondition.Id] = RoundUpDebounceTime(mapping.EventSetting.MinimumEventTime);
    }

    /// <summary>
    /// Besides the example above, 0 stays 0 and 1 becomes 100.
    /// </summary>
    private static int RoundUpDebounceTime(int value)
    {
        return (int)(Math.Ceiling(value / 100d) * 100d);
    }

    public void Upgrade()
    {
        var keys = new EventTypeDataObject[devices.Keys.Count];
        devices.Keys.CopyTo(keys, 0);

        foreach (var eventTypeDataObject in keys)
        {
            var standardDebouncTimeDevices = new Dictionary<int, List<CoreDataObject>>();

            // Every mapping key is scanned once per event type and matched by the event type's Id.
            foreach (var mappingKey in mappings.Keys)
            {
                if (mappingKey.EventType.Id.Equals(eventTypeDataObject.Id))
                {
                    var mapping = mappings[mappingKey];
                    var maxValueKey = Guid.Empty;
                    var maxValue = -1;
                    foreach (var keyValuePair in mapping)
                    {
                        // The empty-key test makes the first entry win outright; afterwards only a
                        // strictly larger value replaces it, so each device's time is the maximum
                        // over its state conditions.
                        if (maxValueKey == Guid.Empty || keyValuePair.Value > maxValue)
                        {
                            maxValue = keyValuePair.Value;
                            maxValueKey = keyValuePair.Key;
                        }
                    }

                    List<CoreDataObject> deviceList;
                    if (!standardDebouncTimeDevices.TryGetValue(maxValue, out deviceList))
                    {
                        deviceList = new List<CoreDataObject>();
                        standardDebouncTimeDevices.Add(maxValue, deviceList);
                    }

                    deviceList.Add(mappingKey.Device);
                }
            }

            // The time shared by the most devices becomes the default; on a tie the standard time
            // wins, otherwise the first group reached keeps it. Example with standard 300: A and B
            // at 500 and C at 1000 give groups 500:[A,B] and 1000:[C], so the default is 500 and C
            // gets a special item. With no groups the standard time stays.
            var biggestDebounceTime = standardDebounceTime;
            var maxDeviceCount = -1;
            foreach (var debounceTimeDevice in standardDebouncTimeDevices)
            {
                if (maxDeviceCount < debounceTimeDevice.Value.Count ||
                    (maxDeviceCount == debounceTimeDevice.Value.Count &&
                     debounceTimeDevice.Key == standardDebounceTime))
                {
                    biggestDebounceTime = debounceTimeDevice.Key;
                    maxDeviceCount = debounceTimeDevice.Value.Count;
                }
            }


            eventTypeDataObject.DebounceTime = biggestDebounceTime;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("default debounce setting for event={0} debounceTime={1}",
                    eventTypeDataObject.DisplayName, eventTypeDataObject.DebounceTime);
            }
            
            foreach (var debounceTimeDevice in standardDebouncTimeDevices)
            {
                // Devices already at the chosen default need no special item; each other device
                // gets one carrying its own time and the event type's priority set.
                if (debounceTimeDevice.Key != biggestDebounceTime)
                {
                    foreach (var device in debounceTimeDevice.Value)
                    {
                        var specialDebounceItemDataObject = new SpecialDebounceItemDataObject();
                        specialDebounceItemDataObject.DebounceTime = debounceTimeDevice.Key;
                        specialDebounceItemDataObject.Device = device;
                        specialDebounceItemDataObject.EventType = eventTypeDataObject;
                        specialDebounceItemDataObject.PrioritySet= eventTypeDataObject.PrioritySet;
                        broker.Add(specialDebounceItemDataObject);

                        if (Logger.IsDebugEnabled)
                        {
                            Logger.DebugFormat("special setting for event={0} device={1} debounceTime={2}",
                                eventTypeDataObject.DisplayName, device.DisplayName,
                                specialDebounceItemDataObject.DebounceTime);
                        }
                    }
                }
            }
        }
    }

    private class MappingKey
    {
        public MappingKey(EventTypeDataObject eventType, CoreDataObject device)
        {
            EventType = eventType;
            Device = device;
        }

        public EventTypeDataObject EventType { get; private set; }
        public CoreDataObject Device { get; private set; }

        public bool Equals(MappingKey other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.EventType, EventType) && Equals(other.Device, Device);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(MappingKey)) return false;
            return Equals((MappingKey)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((EventType != null ? EventType.GetHashCode() : 0) * 397) ^
                       (Device != null ? Device.GetHashCode() : 0);
            }
        }
    }
}
