/*
 * Represents one alarm grid row: a device with an event type, state condition, optional data
 * condition, event setting and alarm setting. When a DeviceEventMappingDataObject is given, the
 * row uses that mapping's event setting and alarm setting. Otherwise it starts from the supplied
 * event setting and the state condition's default alarm setting. Edits go to the object returned
 * by AlarmSetting, and the audio and workflow helpers read and write that same object.
 * MakeAlarmSettingPersistent stores the row as a mapping: it creates one if needed, swaps a
 * default alarm setting for a clone, and adds the mapping to the broker.
 */
using System;

using Ixdalin.Cctv.DeviceApi;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Resources;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
  /// <summary>
  /// Item in the alarm grid. It's a row.
  /// It's a holder of DataObjects representing:
  /// - deviceDataObject (e.g.<see cref="CameraDataObject"/>)
  /// - eventTypeDataObject (e.g.<see cref="EventTypeDataObject"/>)
  /// - eventStateCondition (e.g.<see cref="EventStateConditionDataObject"/>)
  /// - eventDataCondition (e.g.<see cref="SubjectGroupDataObject"/>)
  /// - eventSetting (e.g.<see cref="DefaultEventSettingItem"/> or <see cref="EventSettingItem"/>)
  /// - setup (e.g.<see cref="AlarmSettingItem"/>). 
  /// 
  /// The alarm setup (setup) is an alarm configuration is a user can changed and persisted by calling <see cref="MakeAlarmSettingPersistent"/>
  /// </summary>
  class AlarmGridItem
  {
    private ObjectBroker broker;
    /// <summary>
    /// Null until a mapping is passed in or MakeAlarmSettingPersistent creates one.
    /// </summary>
    private DeviceEventMappingDataObject deviceMapping;
    /// <summary>
    /// Backing field for AlarmSetting; it can hold the state condition's default alarm setting,
    /// which other rows also use, until a mapping gets its own.
    /// </summary>
    private AlarmSettingItem alarmSetting;

    /// <summary>
    /// Takes the data condition from the mapping itself, so the consistency check in the private
    /// constructor always passes for this overload.
    /// </summary>
    public AlarmGridItem(ObjectBroker broker, CoreDataObject deviceDataObject, EventTypeDataObject eventTypeDataObject, EventStateConditionDataObject stateCondition,
      IEventSettingItem eventSetting, DeviceEventMappingDataObject deviceMapping)
      : this(broker, deviceDataObject, eventTypeDataObject, stateCondition, eventSetting, deviceMapping, deviceMapping.EventDataCondition)
    {
    }

    /// <summary>
    /// Used for devices without a mapping, such as the default rows built by AlarmDataProvider.
    /// </summary>
    public AlarmGridItem(ObjectBroker broker, CoreDataObject deviceDataObject, EventTypeDataObject eventTypeDataObject, EventStateConditionDataObject stateCondition,
     IEventSettingItem eventSetting, CoreDataObject eventDataCondition)
      : this(broker, deviceDataObject, eventTypeDataObject, stateCondition, eventSetting, null, eventDataCondition)
    {
    }

    AlarmGridItem(ObjectBroker broker, CoreDataObject deviceDataObject, EventTypeDataObject eventTypeDataObject, EventStateConditionDataObject stateCondition,
      IEventSettingItem eventSetting, DeviceEventMappingDataObject deviceMapping, CoreDataObject eventDataCondition)
    {
      // A mapping whose data condition differs from the row's would make the row describe two
      // conditions, so it is rejected with ArgumentException.
      if (deviceMapping != null && deviceMapping.EventDataCondition != eventDataCondition)
      {
        throw new ArgumentException("inconsistent eventDataCondition", "eventDataCondition");
      }

      this.broker = broker;
      this.DeviceDataObject = deviceDataObject;
      this.StateCondition = stateCondition;
      this.EventTypeDo = eventTypeDataObject;

      this.EventDataCondition = eventDataCondition;

      // if all settings are fully specified (that is, a device mapping is present) use this setup.
      if (deviceMapping != null)
      {
        this.deviceMapping = deviceMapping;
        // The eventSetting argument is ignored when a mapping is present; the mapping's own
        // setting is used.
        this.EventSetting = deviceMapping.EventSetting;

        if (deviceMapping.AlarmSetting != null)
        {
          this.alarmSetting = deviceMapping.AlarmSetting;
        }
        else
        {
          // A mapping without its own alarm setting falls back to the state condition's default,
          // as unmapped rows do.
          this.alarmSetting = stateCondition.DefaultAlarmSetting as AlarmSettingItem;
        }
      }
      else
      {
        this.EventSetting = eventSetting;
        this.alarmSetting = stateCondition.DefaultAlarmSetting as AlarmSettingItem; // we always start with the default setup. 
      }
    }

    public CoreDataObject DeviceDataObject
    {
      get; private set;
    }

    public EventStateConditionDataObject StateCondition
    {
      get; private set;
    }

    public IEventSettingItem EventSetting
    {
      get; private set;
    }

    public EventTypeDataObject EventTypeDo
    {
      get; private set;
    }

    public void MakeAlarmSettingPersistent()
    {
      // For a new mapping, CreateMapping already assigns the default alarm setting, so the null
      // check below is skipped and the default-type branch then replaces it with a clone.
      if (deviceMapping == null)
      {

        deviceMapping = CreateMapping();
      }

      if (deviceMapping.AlarmSetting == null)
      {
        deviceMapping.AlarmSetting = alarmSetting;
      }

      // The mapping must not keep the DefaultAlarmSettingItem that other rows use; it gets a
      // DataObject.Clone of the row's current AlarmSetting, and the row then edits that clone.
      if (deviceMapping.AlarmSetting is DefaultAlarmSettingItem)
      {
        deviceMapping.AlarmSetting = ObjectRepository.DataObject.Clone(AlarmSetting) as AlarmSettingItem;
      }

      this.AlarmSetting = deviceMapping.AlarmSetting;
      // The mapping is added to the broker on every call, including when it was already taken from
      // the broker.
      broker.Add(deviceMapping);
    }

    DeviceEventMappingDataObject CreateMapping()
    {
      var mapping = new DeviceEventMappingDataObject();
      mapping.Device = this.DeviceDataObject;
      mapping.EventStateCondition = this.StateCondition;
      // The cast yields null when the row's event setting is not an EventSettingItem, for example
      // a default setting, and the mapping then has no event setting.
      mapping.EventSetting = this.EventSetting as EventSettingItem;
      mapping.AlarmSetting = this.StateCondition.DefaultAlarmSetting as AlarmSettingItem;
      mapping.EventDataCondition = EventDataCondition;
      return mapping;
    }

    /// <summary>
    /// Gets the associated event data condition, for example a <see cref="SubjectGroupDataObject"/>
    /// </summary>
    public CoreDataObject EventDataCondition { get; }

    public bool IsNetworkDevice
    {
      get
      {
        // Any device that implements INetworkDevice counts, whatever its concrete class.
        return (DeviceDataObject as INetworkDevice) != null;
      }
    }

    public AlarmSettingItem AlarmSetting
    {
      get
      {
        return alarmSetting;
      }
      set
      {
        alarmSetting = value;
      }
    }

    public string NetworkAddress
    {
      get
      {
        if (DeviceDataObject is INetworkDevice)
        {
          return (DeviceDataObject as INetworkDevice).NetworkAddress;
        }
        // Devices that are not network devices show an empty address rather than null.
        return string.Empty;
      }
    }

    public string SetAudioFile(ResourceDataObject res)
    {
      // This writes to whichever alarm setting the row currently holds, which can be the shared
      // default until MakeAlarmSettingPersistent has run; the return value is the name to display,
      // or empty for null.
      AlarmSetting.MediaResource = res;

      return res != null ? res.DisplayName : string.Empty;
    }

    public string GetAudioFileName()
    {
      string audioFileName = string.Empty;
      ResourceDataObject mediaResource = AlarmSetting.MediaResource;

      if (mediaResource != null)
      {
        audioFileName = mediaResource.DisplayName;
      }

      return audioFileName;
    }

    public string SetWorkflowDocument(DocumentResourceDataObject documentResource)
    {
      AlarmSetting.WorkflowDocument = documentResource;
      return GetWorkflowDocumentFileName();
    }

    public string GetWorkflowDocumentFileName()
    {
      string audioFileName = string.Empty;
      DocumentResourceDataObject documentResource = AlarmSetting.WorkflowDocument;

      if (documentResource != null)
      {
        audioFileName = documentResource.DisplayName;
      }

      return audioFileName;
    }

    public string DeviceName
    {
      get
      {
        // Once a mapping exists, its display name is shown instead of the device's.
        if (deviceMapping == null)
        {
          return DeviceDataObject.DisplayName;
        }

        return deviceMapping.DisplayName;
      }
    }

    public string EventDataConditionName
    {
      get
      {
        // Rows without a data condition show an empty name.
        return this.EventDataCondition?.DisplayName ?? string.Empty;
      }
    }
  }
}
