/*
 * Reads and writes the event and alarm part of the configuration for the event, map-state and
 * debounce pages. EventDataObjectProvider queries the ObjectBroker for devices, state conditions,
 * mappings, schedules and scriptlets. EventDataAccessor turns these into grid rows, one per
 * device, clone and state condition, and on save writes the rows back into
 * DeviceEventMappingDataObject entries that it adds to or removes from the broker. The same
 * accessor caches map-state models per condition; their priorities are swapped in memory and
 * written back in two passes, while schedule and script choices stay cached until cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor
{
    /// <summary>Reads the event and alarm objects of the configuration for the event and alarm pages.</summary>
    public interface IEventDataObjectProvider
    {
        /// <summary>
        /// Accessors use the broker directly to add, remove and search mappings and other objects.
        /// </summary>
        ObjectBroker Broker { get; }

        int GetCameraCount();

        /// <summary>The devices an event type is raised by (its DeviceDataObject type, filtered by the event data object filter).</summary>
        IEnumerable<CoreDataObject> GetDevices(EventTypeDataObject eventType);

        /// <summary>The state conditions of an event type; an empty condition text gives all of them.</summary>
        IEnumerable<EventStateConditionDataObject> GetStateConditions(EventTypeDataObject eventType, string stateCondition);

        IEnumerable<DeviceEventMappingDataObject> GetMappings(EventStateConditionDataObject stateCondition);

        IEnumerable<ScheduleDataObject> GetSchedules();

        IEnumerable<ScriptletObject> GetScriptlets();
    }

    /// <summary>Reads and writes the map state (EventStateOnMapDataObject) of the state conditions.</summary>
    public interface IEventStateOnMapDataObjectProvider
    {
        IEnumerable<EventStateConditionDataObject> GetStateConditions(EventTypeDataObject eventType, string stateCondition);

        IEnumerable<EventStateOnMapDataObject> GetEventStatesOnMap();
    }

    /// <summary>
    /// Both provider interfaces are served from the same broker; the filter decides which devices
    /// of a type an event type applies to.
    /// </summary>
    public class EventDataObjectProvider : IEventDataObjectProvider, IEventStateOnMapDataObjectProvider
    {
        private readonly ObjectBroker broker;
        private readonly IEventDataObjectFilter filter;

        public EventDataObjectProvider(ObjectBroker broker, IEventDataObjectFilter filter)
        {
            this.broker = broker;
            this.filter = filter;
        }

        public ObjectBroker Broker
        {
            get { return this.broker; }
        }

        /// <summary>The map shows event states when the system's advanced state display is event based (or blinks hierarchically).</summary>
        public bool IsEventStateOnMapActivated()
        {
            // The first SystemSettingsDataObject is taken; when there is none, the map shows no
            // event states.
            var settings = this.broker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>();
            // The >= test relies on the enum's order: EventBasedDisplay and every later mode count
            // as activated.
            return settings != null && settings.AdvancedStateDisplayMode >= AdvancedStateDisplayMode.EventBasedDisplay;
        }

        public int GetCameraCount()
        {
            return this.broker[typeof(CameraDataObject)].Count;
        }

        public IEnumerable<CoreDataObject> GetDevices(EventTypeDataObject eventType)
        {
            // The event type stores its device type's name as a string; a name that cannot be
            // resolved to a type means the event type has no devices.
            Type deviceType = Type.GetType(eventType.DeviceDataObject);
            if (deviceType == null)
            {
                return new CoreDataObject[0];
            }

            // Objects that are not a CoreDataObject are dropped before the filter is asked, by the
            // event type's member name, whether each device raises that event.
            return this.broker[deviceType].Cast<object>().OfType<CoreDataObject>()
                .Where(d => this.filter.EventTypeMatchesDevice(eventType.MemberName, d)).ToList();
        }

        public IEnumerable<EventStateConditionDataObject> GetStateConditions(EventTypeDataObject eventType, string stateCondition)
        {
            // The broker narrows the conditions to this event type; a null or empty stateCondition
            // keeps all of them, otherwise only exact, case-sensitive matches remain.
            return this.broker[typeof(EventStateConditionDataObject)].Filter("EventType", eventType).Cast<EventStateConditionDataObject>()
                .Where(s => string.IsNullOrEmpty(stateCondition) || s.StateCondition == stateCondition).ToList();
        }

        public IEnumerable<DeviceEventMappingDataObject> GetMappings(EventStateConditionDataObject stateCondition)
        {
            // Like the other queries here, the result is listed at once, so a caller's repeated
            // enumerations do not query the broker again.
            return this.broker[typeof(DeviceEventMappingDataObject)].Filter("EventStateCondition", stateCondition).Cast<DeviceEventMappingDataObject>().ToList();
        }

        public IEnumerable<ScheduleDataObject> GetSchedules()
        {
            return this.broker[typeof(ScheduleDataObject)].Cast<ScheduleDataObject>().ToList();
        }

        public IEnumerable<ScriptletObject> GetScriptlets()
        {
            return this.broker[typeof(ScriptletObject)].Cast<ScriptletObject>().ToList();
        }

        public IEnumerable<EventStateOnMapDataObject> GetEventStatesOnMap()
        {
            return this.broker[typeof(EventStateOnMapDataObject)].Cast<EventStateOnMapDataObject>().ToList();
        }
    }

    public interface IEventGridDataAccessor
    {
        EventNodeDataModel GetEventGridModel(EventTypeDataObject eventType, string displayName, string eventDataCondition);

        List<EventScheduleData> GetSchedules();

        List<EventScriptData> GetScripts();

        void SaveEventGridModel(EventGridDataModel dataModel);

        void ClearEventData();

        void ClearScripts();

        List<EventGridData> AddNewCompoundDevice(CompoundDeviceDataObject compoundDevice);

        AdditionalDataModel GetAdditionalDataModel(Guid deviceId, Guid stateConditionId, bool withCameras);

        void GetCompoundDevices(EventGridData item, out CompoundEventDataObject compoundEvent, out CompoundDeviceDataObject compoundDevice);
    }

    public interface IEventStateOnMapDataAccessor
    {
        bool IsEventStateOnMapAvailable(EventTypeDataObject eventType, string eventDataCondition);

        EventStateOnMapDataModel RetrieveEventStateOnMapDataModel(EventTypeDataObject eventType, string displayName, string eventDataCondition);

        EventStateOnMapDataModel UpdatePriorityForEventStateOnMapDataModel(int priority, EventStateOnMapDataModel model);

        void SaveEventStateOnMapDataModels();

        void ClearEventStateOnMapDataModels();
    }

    /// <summary>
    /// The event page's access to the configuration: a row per device (and clone) and state condition of an event
    /// type, with the device's own event mapping or else the condition's default event setting; saving writes each
    /// changed row into its device's mapping (made when missing), which the server's event engine reads.
    /// </summary>
    public class EventDataAccessor : IEventGridDataAccessor, IEventStateOnMapDataAccessor
    {
        /// <summary>
        /// Names given to the entries built for the schedule and script lists, including the
        /// leading entry that stands for no schedule or no script.
        /// </summary>
        private const string NeverName = "Never";
        private const string NoScriptName = "";

        private readonly IEventDataObjectProvider provider;
        private readonly IEventStateOnMapDataObjectProvider mapProvider;
        /// <summary>
        /// Map-state models keyed by state condition id; once retrieved, a model is kept with its
        /// edits until ClearEventStateOnMapDataModels.
        /// </summary>
        private readonly Dictionary<Guid, EventStateOnMapDataModel> mapModels = new Dictionary<Guid, EventStateOnMapDataModel>();
        /// <summary>
        /// Built lazily; null means the list is loaded on the next GetSchedules or GetScripts.
        /// </summary>
        private List<EventScheduleData> schedules;
        private List<EventScriptData> scripts;

        /// <summary>
        /// Uses the same provider for map states, so the map methods need a provider that also
        /// implements IEventStateOnMapDataObjectProvider, as EventDataObjectProvider does.
        /// </summary>
        public EventDataAccessor(IEventDataObjectProvider provider)
            : this(provider, provider as IEventStateOnMapDataObjectProvider)
        {
        }

        public EventDataAccessor(IEventDataObjectProvider provider, IEventStateOnMapDataObjectProvider mapProvider)
        {
            this.provider = provider;
            this.mapProvider = mapProvider;
        }

        public EventNodeDataModel GetEventGridModel(EventTypeDataObject eventType, string displayName, string eventDataCondition)
        {
            // A device type name that does not resolve leaves both HasNetworkAddress and
            // IsSchedulerEventType false.
            Type deviceType = Type.GetType(eventType.DeviceDataObject);
            var nodeData = new EventNodeData
            {
                EventDataCondition = eventDataCondition,
                HasNetworkAddress = deviceType != null && (typeof(INetworkDevice).IsAssignableFrom(deviceType) || typeof(Ixdalin.Cctv.DeviceApi.INetworkDevice).IsAssignableFrom(deviceType)),
                IsConfigurableAlarm = eventType.CreateAlarm != CreateAlarm.NeverUseAlarm,
                HasScript = eventType.ExecuteScript != ExecuteScript.NeverScript,
                HasAdditionalData = eventType.HasAdditionalData,
                IsSchedulerEventType = deviceType != null && typeof(ScheduleDataObject).IsAssignableFrom(deviceType)
            };
            var items = new List<EventGridData>();
            // The devices are read once and shared by all state conditions, so rows come ordered
            // by condition, then device, then clone index.
            var devices = this.provider.GetDevices(eventType).ToList();
            foreach (var condition in this.provider.GetStateConditions(eventType, eventDataCondition))
            {
                items.AddRange(this.GetItems(condition, devices));
            }

            return new EventNodeDataModel(eventType, nodeData, items);
        }

        private IEnumerable<EventGridData> GetItems(EventStateConditionDataObject condition, IList<CoreDataObject> devices)
        {
            // Mappings without a device are dropped here, because rows are matched by device id.
            var mappings = this.provider.GetMappings(condition).Where(m => m.Device != null).ToList();
            foreach (var device in devices)
            {
                var own = mappings.Where(m => m.Device.Id == device.Id).OrderBy(m => m.CloneIndex).ToList();
                // A device with no clone 0 mapping still gets a clone 0 row built from the
                // condition's default: with mappings at clone indexes 1 and 2 the rows are 0 (no
                // mapping), 1 and 2, while with mappings at 0 and 1 only those two rows appear.
                if (own.Count == 0 || own[0].CloneIndex != 0)
                {
                    yield return this.CreateItem(device, condition, null, 0);
                }

                foreach (var mapping in own)
                {
                    yield return this.CreateItem(device, condition, mapping, mapping.CloneIndex);
                }
            }
        }

        private EventGridData CreateItem(CoreDataObject device, EventStateConditionDataObject condition, DeviceEventMappingDataObject mapping, int cloneIndex)
        {
            // A mapping's own event setting wins; without one, or without a mapping, the
            // condition's default is used, and if that is null too, every schedule and the script
            // resolve to the entries for none.
            EventSettingItem setting = mapping != null && mapping.EventSetting != null ? mapping.EventSetting : condition.DefaultEventSetting;
            // The address comes from whichever of the two INetworkDevice interfaces the device
            // implements; otherwise it is an empty string.
            var networkDevice = device as INetworkDevice;
            var cctvNetworkDevice = device as Ixdalin.Cctv.DeviceApi.INetworkDevice;
            // A row is flagged as having alarm recording cameras only when its mapping has an
            // alarm setting with at least one camera set to record.
            var item = new EventGridData(device, condition, mapping, cloneIndex)
            {
                NetworkAddress = networkDevice != null ? networkDevice.NetworkAddress : cctvNetworkDevice != null ? cctvNetworkDevice.NetworkAddress : string.Empty,
                EventDataCondition = new EventDataConditionData(mapping != null ? mapping.EventDataCondition : null),
                AlarmSchedule = this.Schedule(setting != null ? setting.AlarmSchedule : null),
                LogSchedule = this.Schedule(setting != null ? setting.LogSchedule : null),
                ScriptSchedule = this.Schedule(setting != null ? setting.ScriptSchedule : null),
                Script = this.Script(setting != null ? setting.ReferencedScriptlet : null),
                HasAlarmRecordingCameras = mapping != null && mapping.AlarmSetting != null && mapping.AlarmSetting.AlarmCameraSettings.Any(c => c.Recording)
            };
            return item;
        }

        private EventScheduleData Schedule(ScheduleDataObject schedule)
        {
            // Equals on two nulls is true, so a missing schedule maps to the leading entry for
            // none; a schedule not in the cached list gets a fresh entry instead.
            return this.GetSchedules().FirstOrDefault(s => Equals(s.DataObjectId, schedule)) ?? new EventScheduleData(schedule, NeverName);
        }

        private EventScriptData Script(ScriptletObject scriptlet)
        {
            // Scriptlets use the same lookup: null finds the leading no-script entry.
            return this.GetScripts().FirstOrDefault(s => Equals(s.DataObjectId, scriptlet)) ?? new EventScriptData(scriptlet, NoScriptName);
        }

        public List<EventScheduleData> GetSchedules()
        {
            // The list is built on the first call after construction or after ClearEventData, and
            // its leading entry wraps null.
            if (this.schedules == null)
            {
                this.schedules = new List<EventScheduleData> { new EventScheduleData(null, NeverName) };
                this.schedules.AddRange(this.provider.GetSchedules().Select(s => new EventScheduleData(s, NeverName)));
            }

            // A copy is returned, so callers can reorder or extend it without changing the cache.
            return new List<EventScheduleData>(this.schedules);
        }

        public List<EventScriptData> GetScripts()
        {
            if (this.scripts == null)
            {
                this.scripts = new List<EventScriptData> { new EventScriptData(null, NoScriptName) };
                this.scripts.AddRange(this.provider.GetScriptlets().Select(s => new EventScriptData(s, NoScriptName)));
            }

            return new List<EventScriptData>(this.scripts);
        }

        /// <summary>
        /// Writes each changed row into its device's event mapping (made when missing; an alarm schedule also gives the
        /// mapping an alarm setting, taken from the condition's default), removes the mappings of deleted rows and
        /// renames renamed compound events.
        /// </summary>
        public void SaveEventGridModel(EventGridDataModel dataModel)
        {
            var broker = this.provider.Broker;
            // Camera recording choices are written first, into the alarm camera items of the
            // device's clone 0 mapping.
            foreach (var additionalData in dataModel.AdditionalDataModels)
            {
                var mapping = this.FindMapping(additionalData.DeviceId, additionalData.StateConditionId);
                var cameras = mapping != null && mapping.AlarmSetting != null ? mapping.AlarmSetting.AlarmCameraSettings.ToList() : new List<AlarmCameraItem>();
                // CameraNumber is 1-based, as GetAdditionalDataModel numbers it, so camera 2
                // writes index 1. Numbers past the end of the list are skipped, and with no
                // mapping or alarm setting the list is empty, so nothing is written.
                foreach (var dataItem in additionalData.GetUnfilteredDataItems().Where(i => i.IsDirty && i.CameraNumber <= cameras.Count))
                {
                    cameras[dataItem.CameraNumber - 1].Recording = dataItem.AdditionalDataRecording;
                }
            }

            foreach (var model in dataModel.EventModels)
            {
                // Mappings of deleted rows are removed from the broker; deleted rows that never
                // had a mapping need no removal.
                foreach (var item in model.DeletedItems.Where(i => i.Mapping != null))
                {
                    broker.Remove(item.Mapping);
                    item.Mapping = null;
                }

                // Clearing the deleted list stops a second save from removing the same mappings
                // again.
                model.DeletedItems.Clear();
                foreach (var item in model.GetUnfilteredEventItems().Where(i => i.IsDirty))
                {
                    if (item.DeviceNameChanged)
                    {
                        // A rename is written straight into the device data object.
                        item.Device.DisplayName = item.DeviceName;
                    }

                    if (item.Mapping == null)
                    {
                        // A new mapping carries the row's device, condition and clone index, so
                        // GetItems finds it as that clone next time.
                        item.Mapping = new DeviceEventMappingDataObject { Device = item.Device, EventStateCondition = item.StateCondition, CloneIndex = item.CloneIndex };
                        broker.Add(item.Mapping);
                    }

                    // The event setting is replaced as a whole from the row's current choices; a
                    // null script gives no referenced scriptlet.
                    item.Mapping.EventSetting = new EventSettingItem
                    {
                        AlarmSchedule = item.AlarmSchedule.DataObjectId,
                        LogSchedule = item.LogSchedule.DataObjectId,
                        ScriptSchedule = item.ScriptSchedule.DataObjectId,
                        ReferencedScriptlet = item.Script != null ? item.Script.DataObjectId : null
                    };
                    // An alarm setting is made only once: when an alarm schedule is chosen and the
                    // mapping has none, it starts as a copy of the condition's alarm properties.
                    // An existing alarm setting is left as it is, and clearing the schedule does
                    // not remove it.
                    if (item.AlarmSchedule.DataObjectId != null && item.Mapping.AlarmSetting == null)
                    {
                        var alarmSetting = new AlarmSettingItem();
                        item.StateCondition.CopyAlarmPropertiesTo(alarmSetting);
                        item.Mapping.AlarmSetting = alarmSetting;
                    }
                }
            }
        }

        public void ClearEventData()
        {
            // Both lists are read from the provider again on their next use.
            this.schedules = null;
            this.scripts = null;
        }

        public void ClearScripts()
        {
            // Only the script list is reloaded; the schedules stay cached.
            this.scripts = null;
        }

        public List<EventGridData> AddNewCompoundDevice(CompoundDeviceDataObject compoundDevice)
        {
            var result = new List<EventGridData>();
            string typeName = compoundDevice.GetType().AssemblyQualifiedName;
            // Every event type in the broker is checked, and those whose device type the compound
            // device is an instance of contribute rows.
            foreach (EventTypeDataObject eventType in this.provider.Broker[typeof(EventTypeDataObject)])
            {
                Type deviceType = Type.GetType(eventType.DeviceDataObject);
                if (deviceType == null || !deviceType.IsInstanceOfType(compoundDevice))
                {
                    continue;
                }

                // The empty filter takes all state conditions, and each row starts at clone 0 with
                // no mapping, so the condition's defaults show until the rows are saved.
                foreach (var condition in this.provider.GetStateConditions(eventType, string.Empty))
                {
                    result.Add(this.CreateItem(compoundDevice, condition, null, 0));
                }
            }

            return result;
        }

        public void GetCompoundDevices(EventGridData item, out CompoundEventDataObject compoundEvent, out CompoundDeviceDataObject compoundDevice)
        {
            // The row's device must be a CompoundDeviceDataObject; otherwise the cast throws
            // InvalidCastException.
            compoundDevice = (CompoundDeviceDataObject)item.Device;
            compoundEvent = compoundDevice.CompoundEventDataObject;
        }

        /// <summary>The cameras of the alarm setting of the device's mapping, with their recording choice.</summary>
        public AdditionalDataModel GetAdditionalDataModel(Guid deviceId, Guid stateConditionId, bool withCameras)
        {
            var items = new List<AdditionalDataItem>();
            var mapping = this.FindMapping(deviceId, stateConditionId);
            // Unless cameras are requested and the mapping and its alarm setting both exist, the
            // model gets an empty item list.
            if (withCameras && mapping != null && mapping.AlarmSetting != null)
            {
                int number = 0;
                foreach (var camera in mapping.AlarmSetting.AlarmCameraSettings)
                {
                    // Cameras are numbered from 1 in the alarm setting's order, and
                    // SaveEventGridModel relies on this numbering to write the choices back.
                    items.Add(new AdditionalDataItem { CameraNumber = ++number, CameraName = camera.Camera?.DisplayName, AdditionalDataRecording = camera.Recording });
                }
            }

            return new AdditionalDataModel(deviceId, stateConditionId, items);
        }

        private DeviceEventMappingDataObject FindMapping(Guid deviceId, Guid stateConditionId)
        {
            // Only the clone 0 mapping of the device and condition is found, so clone rows have no
            // additional data of their own.
            return this.provider.Broker[typeof(DeviceEventMappingDataObject)].Cast<DeviceEventMappingDataObject>()
                .FirstOrDefault(m => m.Device != null && m.Device.Id == deviceId && m.EventStateCondition != null && m.EventStateCondition.Id == stateConditionId && m.CloneIndex == 0);
        }

        public bool IsEventStateOnMapAvailable(EventTypeDataObject eventType, string eventDataCondition)
        {
            // Map state is available when any matching state condition has a map state.
            return this.mapProvider.GetStateConditions(eventType, eventDataCondition).Any(s => s.EventStateOnMap != null);
        }

        public EventStateOnMapDataModel RetrieveEventStateOnMapDataModel(EventTypeDataObject eventType, string displayName, string eventDataCondition)
        {
            // First throws InvalidOperationException when no matching condition has a map state;
            // IsEventStateOnMapAvailable tells this in advance.
            var condition = this.mapProvider.GetStateConditions(eventType, eventDataCondition).First(s => s.EventStateOnMap != null);
            EventStateOnMapDataModel model;
            // A cached model is returned as it is, keeping any unsaved edits, and the displayName
            // of a later call is not applied.
            if (!this.mapModels.TryGetValue(condition.Id, out model))
            {
                var onMap = condition.EventStateOnMap;
                // A new model starts enabled, with the stored map state's priority, colour and
                // blinking.
                model = new EventStateOnMapDataModel
                {
                    StateCondition = condition,
                    DisplayName = displayName,
                    Priority = onMap.Priority,
                    ColorArgb = onMap.ColorArgb,
                    Blinking = onMap.Blinking,
                    Enabled = true
                };
                this.mapModels[condition.Id] = model;
            }

            return model;
        }

        /// <summary>Priorities are unique: the state that holds the new priority takes the old one of this state.</summary>
        public EventStateOnMapDataModel UpdatePriorityForEventStateOnMapDataModel(int priority, EventStateOnMapDataModel model)
        {
            // Models already retrieved are searched first, so a priority that was just swapped in
            // memory is seen.
            var other = this.mapModels.Values.FirstOrDefault(m => m != model && m.Priority == priority);
            if (other == null)
            {
                // Otherwise the stored map states are searched, leaving out this model's own; the
                // holder's condition is then loaded as a model, which also caches it.
                var onMap = this.mapProvider.GetEventStatesOnMap().FirstOrDefault(o => o.Priority == priority && o != model.StateCondition.EventStateOnMap);
                if (onMap != null)
                {
                    var condition = this.provider.Broker[typeof(EventStateConditionDataObject)].Cast<EventStateConditionDataObject>().First(s => s.EventStateOnMap == onMap);
                    other = this.RetrieveEventStateOnMapDataModel(condition.EventType, condition.DisplayName, condition.StateCondition);
                }
            }

            if (other != null)
            {
                // Example: this model has priority 2 and asks for 5; the holder of 5 gets 2, and
                // this model takes 5.
                other.Priority = model.Priority;
            }

            model.Priority = priority;
            return model;
        }

        /// <summary>Writes the enabled models into their states' map objects (the priorities in two steps, as they are unique).</summary>
        public void SaveEventStateOnMapDataModels()
        {
            // Only enabled models are written.
            var changed = this.mapModels.Values.Where(m => m.Enabled).ToList();
            // In step one, each model whose stored priority changes is parked on a free priority,
            // searching down from 99 past values in use, so no two map states share a priority
            // while step two writes the real values. When 3 and 5 are swapped, the first is parked
            // on 99 and the next on 98 if unused, and then they get 5 and 3.
            int free = 99;
            foreach (var model in changed.Where(m => m.StateCondition.EventStateOnMap.Priority != m.Priority))
            {
                while (this.mapProvider.GetEventStatesOnMap().Any(o => o.Priority == free))
                {
                    free--;
                }

                // Parking marks this value as used, so the next model's search moves below it.
                model.StateCondition.EventStateOnMap.Priority = free;
            }

            // Step two writes the final priority, colour and blinking of every enabled model.
            foreach (var model in changed)
            {
                var onMap = model.StateCondition.EventStateOnMap;
                onMap.Priority = model.Priority;
                onMap.ColorArgb = model.ColorArgb;
                onMap.Blinking = model.Blinking;
            }
        }

        public void ClearEventStateOnMapDataModels()
        {
            // Drops unsaved map edits, so the next retrieve reads the stored values again.
            this.mapModels.Clear();
        }
    }

    /// <summary>The debounce page's access: the debounce time of an event type (the minimum event time of its devices' events).</summary>
    public class DebounceDataAccessor
    {
        private readonly IEventDataObjectProvider provider;

        public DebounceDataAccessor(IEventDataObjectProvider provider)
        {
            this.provider = provider;
        }

        public int GetDebounceTime(EventTypeDataObject eventType)
        {
            // The value is read from, and written to, the event type data object directly; nothing
            // else is changed.
            return eventType.DebounceTime;
        }

        public void SetDebounceTime(EventTypeDataObject eventType, int debounceTime)
        {
            eventType.DebounceTime = debounceTime;
        }

        /// <summary>The event type's debounce time and priority set, with the devices whose own debounce items differ from them.</summary>
        public DebounceModel GetDebounceModel(EventTypeDataObject eventType, string displayName)
        {
            // Keeps the special debounce items that have a device and belong to this event type;
            // Equals also copes with items whose event type is null. The sequence is passed on
            // unevaluated.
            var specialDevices = this.provider.Broker[typeof(SpecialDebounceItemDataObject)].Cast<SpecialDebounceItemDataObject>()
                .Where(d => d.Device != null && Equals(d.EventType, eventType));
            return new DebounceModel(eventType, specialDevices);
        }
    }
}
