using System;
using System.Reflection;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms;

/// <summary>
///     Class for storing the event device mapping and the event settings of the mapping.
///     Here are two direct relations (many-to-one) included.
///     1. Device - debounceSettings
///     2. EventState - debounceSettings (EventState contains a reference to the eventType,thus EventType contains no
///     reference)
/// </summary>
[DataClass(typeof(EventAndAlarmPackage), TypeKey = "EventSettingItem")]
public class DeviceEventMappingDataObject : DataObject, INamedObject
{
    /// <summary>
    ///     Id of the object
    /// </summary>
    public Guid Id
    {
        get { return (Guid)GetObjectId(this); }
    }

    /// <summary>
    ///     Gets or sets the device.
    /// </summary>
    [DataMember(Binding.Aggregate, TypeKey = "Object")]
    [NotNull]
    public CoreDataObject Device
    {
        // TypeKey "Object" is the stored member name of the device, independent of the property
        // name.
        get { return (CoreDataObject)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Gets or sets the event state condition.
    /// </summary>
    [DataMember]
    public EventStateConditionDataObject EventStateCondition
    {
        get { return (EventStateConditionDataObject)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Gets or sets the event data condition.
    /// </summary>
    [DataMember(Binding.Aggregate)]
    public CoreDataObject EventDataCondition
    {
        get { return (CoreDataObject)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Event settings for this device mapping.
    /// </summary>
    [DataMember(Binding.Aggregate)]
    public EventSettingItem EventSetting
    {
        // EventSetting and AlarmSetting are bound read-only and supply the MinimumEventTime used
        // during the upgrade.
        get { return (EventSettingItem)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Alarm settings for this device mapping.
    /// </summary>
    [DataMember(Binding.Aggregate)]
    public AlarmSettingItem AlarmSetting
    {
        get { return (AlarmSettingItem)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Dont use this property, this is only for internal compatibility issues in the data model.
    /// </summary>
    [DataMember(Binding.Aggregate)]
    [Obsolete("Dont use this property, this is only for internal compatibility issues in the data model.")]
    internal EventTypeDataObject Event
    {
        // The private setter keeps this member assignable only within this class, while it remains
        // readable for the data model.
        get { return (EventTypeDataObject)this[MethodBase.GetCurrentMethod()]; }
        private set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Gets or sets the clone index, this is necessary because of the display issues in the sPulg.
    /// </summary>
    [DataMember]
    public int CloneIndex
    {
        get { return (int)this[MethodBase.GetCurrentMethod()]; }
        set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    ///     Gets or sets the display name of the event setting.
    ///     This is necessary, because in the DeviceSelectionView occur many DeviceEventMappingDataObject with the same name.
    ///     But these have a different object id.Not setable.
    /// </summary>
    public virtual string DisplayName
    {
        get
        {
            // Index 0 marks the original mapping and shows only the device name; clones add the
            // localized clone name and index, for example "Cam1 Clone 2".
            if (CloneIndex == 0)
            {
                // The name depends on Device, so reading it before a device is assigned throws
                // NullReferenceException.
                return Device.DisplayName;
            }

            return string.Format("{0} {1} {2}", Device.DisplayName, CloneName(), CloneIndex);
        }
        // Any assignment throws, including assignments made through INamedObject.
        set { throw new NotImplementedException("DisplayName of DeviceEventMappingDataObject is readonly!"); }
    }

    /// <summary>
    ///     VMS-9249
    ///     Gets a localized and file encoding independent clone name string based on the current resource neutral culture.
    /// </summary>
    /// <returns></returns>
    public static string CloneName()
    {
        // The clone name comes from the resources of the current culture, so the display name
        // changes with the language.
        return Res.CloneName;
    }

    /// <summary>
    ///     Returns a string which represents this object.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return DisplayName;
    }
}
