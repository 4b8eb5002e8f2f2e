using System;
using System.Reflection;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Common;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms;

/// <summary>
///     Class for storing the debounce time for special devices (and on special eventType)
///     This class is only for compatibility issues with older software versions.
/// </summary>
[DataClass(typeof(EventAndAlarmPackage))]
public class SpecialDebounceItemDataObject : DataObject
{
    /// <summary>
    ///     Id of the object
    /// </summary>
    public Guid Id
    {
        // The id is read from the data model; this class never assigns it.
        get { return (Guid)GetObjectId(this); }
    }

    /// <summary>
    ///     Gets or sets the debounce time
    /// </summary>
    [DataMember]
    public int DebounceTime
    {
        // The getter's own method is the storage key, so the getter and setter share one slot only
        // while both stay inside this property.
        get { return (int)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Gets or sets the device
    /// </summary>
    [DataMember(Binding.Aggregate)]
    [NotNull]
    public CoreDataObject Device
    {
        // Binding.Replace together with NotNull means a replacement device must be set, never
        // cleared to null.
        get { return (CoreDataObject)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Gets or sets the event type
    /// </summary>
    [DataMember(Binding.Aggregate)]
    [NotNull]
    public EventTypeDataObject EventType
    {
        get { return (EventTypeDataObject)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     The priority set which should be synchronized with the debounce settings
    /// </summary>
    [DataMember(Binding.Aggregate)]
    [NotNull]
    public EventTypePrioritiesDataObject PrioritySet
    {
        // Copied from the event type's priority set during the upgrade so this exception stays
        // aligned with the event type's priorities.
        get { return (EventTypePrioritiesDataObject)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }
}
