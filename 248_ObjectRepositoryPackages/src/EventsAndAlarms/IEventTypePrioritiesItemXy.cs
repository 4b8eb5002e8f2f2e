/*
 * Declares an event type entry with an id, an editable display name and a list of state condition
 * priorities.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.Types;
    using ObjectRepository.Details;
    using ObjectRepository.Details.Serializing;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ObjectRepository.Packages.Schedules;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;
#pragma warning disable 1591

public interface IEventTypePrioritiesItemXy
{
     System.Guid Id {get; }
     string DisplayName {get; set; }
     /// <summary>
     /// The priorities are read-only as an IEnumerable; AddStatePriority is the only member here
     /// that adds one, and none removes.
     /// </summary>
     IEnumerable<StateConditionPriorityDataObject> StatePriorities {get; }
     void AddStatePriority(StateConditionPriorityDataObject priority);
}
}
