/*
 * Declares a priority for one state condition; the id and text are read-only, and the condition
 * object is settable.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    using System;

    public interface IStateConditionPriorityItemxc
    {
        int Priority { get; set; }
        Guid StateConditionId { get; }
        string StateConditionText { get; }
        EventStateConditionDataObject StateConditionObject { get; set; }
    }
}
