/*
 * Brings device event mappings in line with subject groups. For every event type whose condition
 * kind is subject groups, it looks for alarm settings whose title or color differ from the group's
 * own title and display color, and rewrites them. FindDeviatingSubjectGroupAlarmSettings only
 * collects these differences as mapping items. UpdateEventAndAlarmSettings then sends items for
 * existing device mappings to OverrideAlarmSettings. Items for devices without a mapping go to
 * MakeAlarmSettingPersistent, which builds one through CreateMapping and adds it to the broker.
 * The nested item classes carry the group, and their properties derive the new title and color
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.OtherDevices.VideoAnalytic;
using ObjectRepository.Packages.Schedules;

namespace ObjectRepository.Vms.Events
{
    public static class EventAndAlarmUpdater
    {
        /// <summary>
        /// Runs over every event type in the broker. All differences for one event type are
        /// collected before any of them is applied, so the search loops never enumerate mappings
        /// while this method is changing or adding them.
        /// </summary>
        public static void UpdateEventAndAlarmSettings(ObjectBroker objectBroker)
        {
            EventDataObjectFilter eventDataObjectFilter = new EventDataObjectFilter(objectBroker);

            foreach (EventTypeDataObject eventTypeDataObject in objectBroker[typeof (EventTypeDataObject)])
            {
                // DeviceDataObject holds a type name. The resolved type decides which broker
                // objects count as candidate devices for missing mappings.
                Type deviceType = Type.GetType(eventTypeDataObject.DeviceDataObject);
                List<AlarmItemMapping> eventAndAlarmMappings = FindDeviatingSubjectGroupAlarmSettings(objectBroker,
                                                                                                      eventTypeDataObject,
                                                                                                      deviceType,
                                                                                                      eventDataObjectFilter);
                foreach (AlarmItemMapping item in eventAndAlarmMappings)
                {
                    // The search creates only these two item kinds: one for a mapping that already
                    // exists, one for a device that has none.
                    ExistingAlarmItemMapping existingItem = item as ExistingAlarmItemMapping;
                    if (existingItem != null)
                    {
                        OverrideAlarmSettings(existingItem);
                    }
                    else
                    {
                        MissingAlarmItemMapping missingItem = item as MissingAlarmItemMapping;
                        if (missingItem != null)
                        {
                            MakeAlarmSettingPersistent(objectBroker, missingItem);
                        }
                    }
                }
            }
        }

        private static List<AlarmItemMapping> FindDeviatingSubjectGroupAlarmSettings(ObjectBroker objectBroker,
                                                                                     EventTypeDataObject eventTypeDo,
                                                                                     Type deviceType,
                                                                                     EventDataObjectFilter eventTypeDeviceFilter)
        {
            List<AlarmItemMapping> result = new List<AlarmItemMapping>();
            // Other condition kinds return an empty list, so their mappings stay untouched.
            if (eventTypeDo.EventDataConditionKind == EventDataConditionKindEnum.SubjectGroups)
            {
                foreach (EventStateConditionDataObject state in objectBroker[typeof (EventStateConditionDataObject)]
                                                                    .Filter("EventType", eventTypeDo))
                {
                    foreach (SubjectGroupDataObject subjectGroup in objectBroker[typeof (SubjectGroupDataObject)])
                    {
                        // The default group gets no alarm title or color of its own.
                        if (subjectGroup == null || subjectGroup.IsDefaultGroup)
                        {
                            continue;
                        }
                        // Holds the devices that already have a mapping for this state and group;
                        // the missing-mapping pass below skips them. The list is rebuilt for each
                        // group, so a device mapped for one group can still be reported as missing
                        // for another.
                        List<CoreDataObject> planned = new List<CoreDataObject>();
                        foreach (
                            DeviceEventMappingDataObject existing in objectBroker[typeof (DeviceEventMappingDataObject)]
                                                                         .Filter("EventStateCondition", state))
                        {
                            if (subjectGroup.Equals(existing.EventDataCondition))
                            {
                                planned.Add(existing.Device);
                                // Only mappings whose event setting has an alarm schedule are
                                // checked. A mapping with no alarm setting of its own always
                                // counts as deviating, and OverrideAlarmSettings then gives it
                                // one.
                                if (existing.EventSetting.AlarmSchedule != null)
                                {
                                    IAlarmSettingItem existingAlarmSetting = existing.AlarmSetting;
                                    // The title is compared ordinally, so "Zone A" and "zone a"
                                    // differ. Colors are compared as ARGB integers, so Color.Red
                                    // and Color.FromArgb(255, 255, 0, 0) count as equal.
                                    if (existingAlarmSetting == null ||
                                        String.Compare(subjectGroup.Title, existingAlarmSetting.Title,
                                                       StringComparison.Ordinal) != 0 ||
                                        (subjectGroup.DisplayColor.ToArgb() !=
                                         existingAlarmSetting.ColorArgb))
                                    {
                                        result.Add(new ExistingAlarmItemMapping
                                                       {
                                                           EventMapping = existing,
                                                           EventStateCondition = state,
                                                           EventDataCondition = subjectGroup
                                                       });
                                    }
                                }
                            }
                        }
                        // Devices without their own mapping use the state's default settings. They
                        // are only considered when that default event setting has an alarm
                        // schedule.
                        if (state.DefaultEventSetting.AlarmSchedule != null)
                        {
                            foreach (CoreDataObject device in objectBroker[deviceType])
                            {
                                if (device is DefaultAlwaysScheduleDataObject)
                                {
                                    continue;
                                }
                                if (planned.Contains(device))
                                {
                                    continue;
                                }
                                // The filter decides whether this event type applies to the
                                // device; devices it rejects get no mapping.
                                if (eventTypeDeviceFilter.EventTypeMatchesDevice(state.EventType.Name, device))
                                {
                                    IAlarmSettingItem defaultAlarmSetting = state.DefaultAlarmSetting;
                                    // The default alarm setting must not be null here. Example: a
                                    // default title "Alarm" against the group "Zone A" differs, so
                                    // a mapping is planned. If both title and ARGB match, the
                                    // device keeps using the default.
                                    if (subjectGroup.Title != defaultAlarmSetting.Title ||
                                        (subjectGroup.DisplayColor.ToArgb() !=
                                         defaultAlarmSetting.ColorArgb))
                                    {
                                        result.Add(new MissingAlarmItemMapping
                                                       {
                                                           Device = device,
                                                           EventStateCondition = state,
                                                           EventSetting = state.DefaultEventSetting,
                                                           AlarmSetting = defaultAlarmSetting,
                                                           EventDataCondition = subjectGroup
                                                       });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives an existing mapping the group's title and color. A mapping without its own alarm
        /// setting first receives its state condition's default alarm setting, and a transient
        /// default is first turned into a data object. The cast requires the result to be an
        /// AlarmSettingItem. If the item carries no subject group, both Has flags are false and
        /// nothing is changed.
        /// </summary>
        private static void OverrideAlarmSettings(ExistingAlarmItemMapping alarmItemMapping)
        {
            DeviceEventMappingDataObject eventMapping = alarmItemMapping.EventMapping;
            if (eventMapping.AlarmSetting == null)
            {
                if (alarmItemMapping.HasNewAlarmTitle || alarmItemMapping.HasNewAlarmColor)
                {
                    IAlarmSettingItem defaultAlarmSetting = eventMapping.EventStateCondition.DefaultAlarmSetting;
                    TransientAlarmSettingItem transientAlarmSettingItem = defaultAlarmSetting as
                                                        TransientAlarmSettingItem;
                    if (transientAlarmSettingItem != null)
                    {
                        defaultAlarmSetting = transientAlarmSettingItem.CreateAlarmSettingItemDataObject();
                    }
                    eventMapping.AlarmSetting = (AlarmSettingItem)defaultAlarmSetting;
                }
            }
            if (eventMapping.AlarmSetting != null && alarmItemMapping.HasNewAlarmTitle)
            {
                eventMapping.AlarmSetting.Title = alarmItemMapping.NewTitle;
            }
            if (eventMapping.AlarmSetting != null && alarmItemMapping.HasNewAlarmColor)
            {
                eventMapping.AlarmSetting.ColorArgb = alarmItemMapping.NewColor.ToArgb();
            }
        }

        /// <summary>
        /// Creates and registers a mapping for a device that had none. Title and color are set
        /// before the broker receives the mapping. The fallback assignment only takes effect when
        /// CreateMapping left AlarmSetting null.
        /// </summary>
        private static void MakeAlarmSettingPersistent(ObjectBroker broker, MissingAlarmItemMapping alarmItemMapping)
        {
            DeviceEventMappingDataObject eventMapping = CreateMapping(alarmItemMapping);
            if (eventMapping.AlarmSetting == null)
            {
                eventMapping.AlarmSetting = alarmItemMapping.AlarmSetting as AlarmSettingItem;
            }
            if (eventMapping.AlarmSetting != null && alarmItemMapping.HasNewAlarmTitle)
            {
                eventMapping.AlarmSetting.Title = alarmItemMapping.NewTitle;
            }
            if (eventMapping.AlarmSetting != null && alarmItemMapping.HasNewAlarmColor)
            {
                eventMapping.AlarmSetting.ColorArgb = alarmItemMapping.NewColor.ToArgb();
            }
            broker.Add(eventMapping);
        }

        /// <summary>
        /// Copies the device, state condition, event setting and group into a new mapping.
        /// </summary>
        private static DeviceEventMappingDataObject CreateMapping(MissingAlarmItemMapping alarmItemMapping)
        {
            DeviceEventMappingDataObject newDo = new DeviceEventMappingDataObject
                                                     {
                                                         Device = alarmItemMapping.Device,
                                                         EventStateCondition = alarmItemMapping.EventStateCondition,
                                                         EventSetting = alarmItemMapping.EventSetting
                                                     };
            // A transient alarm setting is converted and written back into the item. The item and
            // the new mapping then both hold the object returned by
            // CreateAlarmSettingItemDataObject, not the transient one.
            TransientAlarmSettingItem transientAlarmSettingItem = alarmItemMapping.AlarmSetting as
                                                TransientAlarmSettingItem;
            if (transientAlarmSettingItem != null)
            {
                alarmItemMapping.AlarmSetting = transientAlarmSettingItem.CreateAlarmSettingItemDataObject();
            }
            newDo.AlarmSetting = (AlarmSettingItem)alarmItemMapping.AlarmSetting;
            newDo.EventDataCondition = alarmItemMapping.EventDataCondition;

            return newDo;
        }

        #region Nested type: AlarmItemMapping

        /// <summary>
        /// Base for both item kinds; it derives the new alarm title and color from the event data
        /// condition. Both Has properties are true exactly when that condition is a subject group.
        /// Otherwise NewTitle is null and NewColor is default(Color).
        /// </summary>
        private class AlarmItemMapping
        {
            public CoreDataObject EventDataCondition { get; set; }

            public bool HasNewAlarmTitle
            {
                get { return EventDataCondition is SubjectGroupDataObject; }
            }

            public string NewTitle
            {
                get
                {
                    SubjectGroupDataObject subjectGroup = EventDataCondition as SubjectGroupDataObject;
                    if (subjectGroup != null)
                    {
                        return subjectGroup.Title;
                    }
                    return null;
                }
            }

            public bool HasNewAlarmColor
            {
                get { return EventDataCondition is SubjectGroupDataObject; }
            }

            public Color NewColor
            {
                get
                {
                    SubjectGroupDataObject subjectGroup = EventDataCondition as SubjectGroupDataObject;
                    if (subjectGroup != null)
                    {
                        return subjectGroup.DisplayColor;
                    }
                    return default(Color);
                }
            }
        }

        #endregion

        private class ExistingAlarmItemMapping : AlarmItemMapping
        {
            public DeviceEventMappingDataObject EventMapping { get; set; }
            public EventStateConditionDataObject EventStateCondition { get; set; }
        }

        private class MissingAlarmItemMapping : AlarmItemMapping
        {
            public CoreDataObject Device { get; set; }
            public EventStateConditionDataObject EventStateCondition { get; set; }
            public EventSettingItem EventSetting { get; set; }

            /// <summary>
            /// May hold a transient setting until CreateMapping replaces it.
            /// </summary>
            public IAlarmSettingItem AlarmSetting { get; set; }
        }
    }
}
