using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.EventsAndAlarms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel
{
    /// <summary>An event type's debounce settings (DebounceDataAccessor.GetDebounceModel): its own debounce time and
    /// priority set, and the devices with a debounce item of their own.</summary>
    public class DebounceModel
    {
        private readonly List<SpecialDebounceDevice> specialDevices;

        public DebounceModel(EventTypeDataObject eventType, IEnumerable<SpecialDebounceItemDataObject> specialDevices)
        {
            DebounceData = eventType;
            this.specialDevices = specialDevices.Select(d => new SpecialDebounceDevice(d)).ToList();
        }

        /// <summary>The event type, holding the debounce time of its devices.</summary>
        public EventTypeDataObject DebounceData { get; private set; }

        public List<SpecialDebounceDevice> GetSpecialDevices()
        {
            return specialDevices;
        }

        public EventTypePrioritySet GetSelectedPrioritySet()
        {
            return DebounceData.PrioritySet != null ? new EventTypePrioritySet(DebounceData.PrioritySet) : null;
        }
    }

    /// <summary>A device's own debounce time and priority set for one event type.</summary>
    public class SpecialDebounceDevice
    {
        public SpecialDebounceDevice(SpecialDebounceItemDataObject item)
        {
            DeviceId = item.Device.Id;
            EventTypeDo = item.EventType;
            DebounceTime = item.DebounceTime;
            PrioritySet = item.PrioritySet != null ? new EventTypePrioritySet(item.PrioritySet) : null;
        }

        public Guid DeviceId { get; private set; }

        public EventTypeDataObject EventTypeDo { get; private set; }

        public int DebounceTime { get; private set; }

        public EventTypePrioritySet PrioritySet { get; private set; }
    }

    /// <summary>A named set of priorities of an event type's state conditions.</summary>
    public class EventTypePrioritySet
    {
        private readonly EventTypePrioritiesDataObject prioritySet;

        public EventTypePrioritySet(EventTypePrioritiesDataObject prioritySet)
        {
            this.prioritySet = prioritySet;
        }

        public string Name => prioritySet.DisplayName;

        public IEnumerable<StateConditionPriority> GetPriorities()
        {
            return prioritySet.Priorities.Cast<StateConditionPriorityDataObject>()
                .Select(p => new StateConditionPriority(p.StateCondition.Id, p.Priority));
        }
    }

    /// <summary>The priority of one state condition.</summary>
    public class StateConditionPriority
    {
        public StateConditionPriority(Guid stateConditionId, int priority)
        {
            StateConditionId = stateConditionId;
            Priority = priority;
        }

        public Guid StateConditionId { get; private set; }

        public int Priority { get; private set; }
    }
}
