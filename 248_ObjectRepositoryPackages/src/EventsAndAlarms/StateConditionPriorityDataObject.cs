using System.Reflection;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms;

/// <summary>
///     Class which represents an EventState (condiction) with its priority does't match the original event priority
/// </summary>
[DataClass(typeof(EventAndAlarmPackage))]
public class StateConditionPriorityDataObject : DataObject
{
    /// <summary>
    ///     Ctor used by data model mechanism.
    /// </summary>
    protected StateConditionPriorityDataObject()
    {
    }

    /// <summary>
    ///     Ctor to create a new instance.
    /// </summary>
    /// <param name="defaultEventStatePriority"></param>
    /// <param name="eventState"></param>
    public StateConditionPriorityDataObject(int defaultEventStatePriority, EventStateConditionDataObject eventState)
    {
        // The priority is passed in by the caller; this constructor does not compare it with the
        // event's own priority.
        Priority = defaultEventStatePriority;
        // StateCondition carries no NotNull attribute, so a null condition is accepted here.
        StateCondition = eventState;
    }

    /// <summary>
    ///     Gets the priority of this EventState.
    /// </summary>
    [DataMember]
    public int Priority
    {
        get { return (int)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Gets the EventState.
    /// </summary>
    [DataMember(Binding.Aggregate)]
    public EventStateConditionDataObject StateCondition
    {
        get { return (EventStateConditionDataObject)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }
}
