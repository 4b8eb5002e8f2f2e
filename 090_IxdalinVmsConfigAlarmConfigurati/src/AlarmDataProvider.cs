/*
 * Builds the rows of the alarm grid for one event tree node, and trims per-cameo alarm settings.
 * GetAlarmGridItems finds the EventStateCondition for the node's event type and state. Then, for
 * each event data condition from GetEventDataConditionItems, it adds one row per device mapping
 * that has an alarm schedule. It also adds one row for each other device of the event's device
 * type, but only when the default event setting has an alarm schedule. The broker is kept in a
 * static field, so every instance reads from the broker passed to the latest constructor call.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.OtherDevices.VideoAnalytic;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Vms.Events;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
  /// <summary>
  /// Process methods related to the data grid, construct a row of data 
  /// </summary>
  class AlarmDataProvider
  {
    private static ObjectBroker broker;

    /// <summary>
    /// Decides whether an unmapped device can raise the event type; it is used only when building
    /// the default rows.
    /// </summary>
    private readonly IEventDataObjectFilter eventTypeDeviceFilter;

    public AlarmDataProvider(ObjectBroker objBroker)
    {
      broker = objBroker;
      eventTypeDeviceFilter = new EventDataObjectFilter(broker);
    }

    public SystemSettingsDataObject GlobalSettings
    {
      get
      {
        // Reads the first SystemSettingsDataObject from the broker again on every access.
        return broker[typeof(SystemSettingsDataObject)].GetFirst() as SystemSettingsDataObject;
      }
    }

    /// <summary>
    /// Creates a list of all 'current' AlarmGridItems.
    /// </summary>   
    public IList<AlarmGridItem> GetAlarmGridItems(EventNode eventNode)
    {
      var result = new List<AlarmGridItem>();

      // Without an event type and its device type name there is nothing to match devices against,
      // so the grid gets no rows.
      if (eventNode == null || eventNode.EventTypeDO == null || eventNode.EventTypeDO.DeviceDataObject == null)
      {
        return result;
      }

      // Nodes that are not a StateValueNode are looked up with an empty state condition.
      string stateCondition = string.Empty;

      var stateValueNode =
        eventNode as Ixdalin.Vms.Core.EventTree.StateValueNode;
      
      if (stateValueNode != null)
      {
        stateCondition = stateValueNode.StateCondition;
      }

      // The event type stores its device class as a type name string; it is resolved so that every
      // device object of that class can be enumerated for the default rows.
      Type eventTypeDataObjectType = Type.GetType(eventNode.EventTypeDO.DeviceDataObject);

      var eventTypeDO = eventNode.EventTypeDO;
      var eventStateCondition = broker[typeof(EventStateConditionDataObject)].Filter("EventType, StateCondition", new object[] { eventTypeDO, stateCondition }).GetFirst<EventStateConditionDataObject>();

      if (eventStateCondition == null)
      {
        // default EventType EventStateCondition records are filled out into event.db, but the eventStateCondition is assigned later
        return result;
      }
      // All event mappings (device to event state)
      foreach (CoreDataObject eventDataCondition in GetEventDataConditionItems(eventTypeDO))
      {

        // Devices that already have a mapping for this data condition; they are left out of the
        // default rows even when their mapping has no alarm schedule and so produced no row.
        var deviceMappingsForEventDataCondition = new List<CoreDataObject>();
        foreach (DeviceEventMappingDataObject deviceEventMapping in broker[typeof(DeviceEventMappingDataObject)].Filter("EventStateCondition", new object[] { eventStateCondition }))
        {

          // A null data condition, used for events without subject groups, accepts every mapping
          // of the state condition.
          if (eventDataCondition == null || eventDataCondition.Equals(deviceEventMapping.EventDataCondition))
          {

            deviceMappingsForEventDataCondition.Add(deviceEventMapping.Device);
            if (deviceEventMapping.EventSetting.AlarmSchedule != null)
            {
              result.Add(new AlarmGridItem(broker, deviceEventMapping.Device, eventTypeDO, eventStateCondition, deviceEventMapping.EventSetting, deviceEventMapping));
            }
          }
        }

        // Default
        if (eventStateCondition.DefaultEventSetting.AlarmSchedule != null)
        {

          // For subject-group events, an unmapped device gets one default row per subject group,
          // each row carrying that group as its data condition.
          foreach (CoreDataObject deviceDO in broker[eventTypeDataObjectType])
          {

            if (!(deviceDO is DefaultAlwaysScheduleDataObject) &&
              !deviceMappingsForEventDataCondition.Contains(deviceDO) &&
              eventTypeDeviceFilter.EventTypeMatchesDevice(eventStateCondition.EventType.Name, deviceDO))
            {
              result.Add(new AlarmGridItem(broker, deviceDO, eventTypeDO, eventStateCondition, eventStateCondition.DefaultEventSetting, eventDataCondition));
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// For subject-group events, yields every SubjectGroupDataObject in the broker, so callers run
    /// no rows when there are none. Otherwise it yields a single null, so the caller's loop runs
    /// exactly once with no data condition.
    /// </summary>
    public IEnumerable<CoreDataObject> GetEventDataConditionItems(EventTypeDataObject eventTypeDo)
    {
      if (eventTypeDo.EventDataConditionKind == EventDataConditionKindEnum.SubjectGroups)
      {
        // vca event, get all the subject groups
        foreach (SubjectGroupDataObject subjectGroup in broker[typeof(SubjectGroupDataObject)])
        {
          yield return subjectGroup;
        }
      }
      else
      {
        // only one row
        yield return null;
      }
    }

    /// <summary>
    /// Alarm cameo counting always starts at 0.
    /// So the last available Alarm Cameo is equal to AlarmMaxCameos-1.
    /// </summary>
    public void ClearCameoSettingsUpToMaxCameos()
    {

      // The loop below touches slots 4 down to AlarmMaxCameos, so a value of 5 leaves nothing to
      // clear.
      if (GlobalSettings.AlarmMaxCameos == 5)
      {
        return;
      }

      foreach (AlarmSettingItem setting in broker[typeof(AlarmSettingItem)])
      {
        // For example, with AlarmMaxCameos at 3, slots 4 and 3 are set to null on every
        // AlarmSettingItem and slots 0 to 2 are kept; GlobalSettings is re-read on each loop test.
        for (int i = 4; i >= GlobalSettings.AlarmMaxCameos; i--)
        {
          setting.SetAlarmCameo(i, null);
        }
      }
    }
  }
}
