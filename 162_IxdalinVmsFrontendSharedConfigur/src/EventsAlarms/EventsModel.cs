/*
 * Holds the state of the event configuration grid: the row, schedule and script choice objects,
 * per-node row lists with filtering, and a cache that keys them. EventGridDataModel stores one
 * EventNodeDataModel per event type and condition string, plus shared schedule and script lists
 * and one AdditionalDataModel per device and state condition. Each Is...Available check tells
 * whether the matching Set has run. Rows are edited in place and flagged with MarkDirty. Deleted
 * rows move from a node's list into its DeletedItems, and device-wide renames, additions and
 * deletions are applied to every cached node model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ixdalin.Vms.Filter;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel
{
    /// <summary>Sort order of the schedule lists: Always first, Never second, then the schedules by name.</summary>
    public enum EventScheduleOrderEnum
    {
        /// <summary>
        /// The numeric values drive CompareForSort: AlwaysFirst is 0, NeverSecond 1 and Default 2,
        /// so comparing Order puts Always ahead of Never and both ahead of ordinary schedules;
        /// Disabled has the same value 1 as NeverSecond.
        /// </summary>
        AlwaysFirst,
        NeverSecond,
        Default,

        /// <summary>The name the reports (122) give Never: the event raises no alarm.</summary>
        Disabled = NeverSecond
    }

    /// <summary>A schedule choice of the event grid: a schedule of the configuration, the Always schedule, or Never (no schedule).</summary>
    public class EventScheduleData
    {
        /// <summary>
        /// A null schedule stands for Never and takes the caller's neverName as its name; a
        /// DefaultAlwaysScheduleDataObject ranks AlwaysFirst and every other schedule ranks
        /// Default.
        /// </summary>
        public EventScheduleData(ScheduleDataObject schedule, string neverName)
        {
            this.DataObjectId = schedule;
            this.Name = schedule != null ? schedule.DisplayName : neverName;
            this.Order = schedule == null ? EventScheduleOrderEnum.NeverSecond
                : schedule is DefaultAlwaysScheduleDataObject ? EventScheduleOrderEnum.AlwaysFirst : EventScheduleOrderEnum.Default;
        }

        /// <summary>The schedule (null for Never).</summary>
        public ScheduleDataObject DataObjectId { get; private set; }

        public string Name { get; private set; }

        public string DisplayName => this.Name;

        public EventScheduleOrderEnum Order { get; private set; }

        public Image Image { get; set; }

        /// <summary>
        /// Compares rank first and falls back to a case-insensitive name comparison only within the
        /// same rank, e.g. Always, Never, "night" and "Day" sort as Always, Never, "Day", "night".
        /// </summary>
        public static int CompareForSort(EventScheduleData a, EventScheduleData b)
        {
            int order = a.Order.CompareTo(b.Order);
            return order != 0 ? order : string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Equality follows the referenced schedule alone, not name or image, so two Never entries
        /// (both null) are equal and a lookup finds a schedule's entry even after its name changed;
        /// GetHashCode matches this by giving every Never entry 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as EventScheduleData;
            return other != null && Equals(other.DataObjectId, this.DataObjectId);
        }

        public override int GetHashCode()
        {
            return this.DataObjectId != null ? this.DataObjectId.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>A scriptlet choice of the event grid (null scriptlet: no script).</summary>
    public class EventScriptData
    {
        /// <summary>
        /// A null scriptlet is the no-script entry and is named with the caller's noneName.
        /// </summary>
        public EventScriptData(ScriptletObject scriptlet, string noneName)
        {
            this.DataObjectId = scriptlet;
            this.Name = scriptlet != null ? scriptlet.DisplayName : noneName;
        }

        public ScriptletObject DataObjectId { get; private set; }

        public string Name { get; private set; }

        public string DisplayName => this.Name;

        /// <summary>
        /// The branch runs only when exactly one side is the no-script entry and puts that entry
        /// first; two null entries or two scriptlets fall through to the case-insensitive name
        /// comparison.
        /// </summary>
        public static int CompareForSort(EventScriptData a, EventScriptData b)
        {
            if ((a.DataObjectId == null) != (b.DataObjectId == null))
            {
                return a.DataObjectId == null ? -1 : 1;
            }

            return string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// As with schedules, equality and hash follow the scriptlet reference alone, so all
        /// no-script entries are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as EventScriptData;
            return other != null && Equals(other.DataObjectId, this.DataObjectId);
        }

        public override int GetHashCode()
        {
            return this.DataObjectId != null ? this.DataObjectId.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>The event data condition of a row (e.g. a subject group), shown in the condition column.</summary>
    public class EventDataConditionData
    {
        public EventDataConditionData(CoreDataObject condition)
        {
            this.DataObjectId = condition;
        }

        public CoreDataObject DataObjectId { get; private set; }

        public string DisplayName => this.ToString();

        /// <summary>
        /// A row without a condition shows an empty cell rather than null.
        /// </summary>
        public override string ToString()
        {
            return this.DataObjectId != null ? this.DataObjectId.DisplayName : string.Empty;
        }
    }

    /// <summary>What the event type of a node offers: which grid groups are shown.</summary>
    public class EventNodeData
    {
        /// <summary>
        /// EventGridDataModel uses this string as part of the cache key (null counts as empty) and
        /// to decide which new compound rows a node receives.
        /// </summary>
        public string EventDataCondition { get; set; }

        public bool HasNetworkAddress { get; set; }

        public bool IsConfigurableAlarm { get; set; }

        public bool HasScript { get; set; }

        public bool HasAdditionalData { get; set; }

        public bool IsSchedulerEventType { get; set; }
    }

    /// <summary>One row of the event grid: the event settings of one device (or a clone of them) for one state condition.</summary>
    public class EventGridData
    {
        /// <summary>
        /// device must not be null, since its display name is read here and DeviceId depends on it;
        /// cloneIndex 0 marks the device's own row and higher values its clones.
        /// </summary>
        public EventGridData(CoreDataObject device, EventStateConditionDataObject stateCondition, DeviceEventMappingDataObject mapping, int cloneIndex)
        {
            this.Device = device;
            this.StateCondition = stateCondition;
            this.Mapping = mapping;
            this.CloneIndex = cloneIndex;
            this.DeviceName = device.DisplayName;
        }

        public CoreDataObject Device { get; private set; }

        public EventStateConditionDataObject StateCondition { get; private set; }

        /// <summary>The device's own event mapping; null while the row uses the condition's default setting.</summary>
        public DeviceEventMappingDataObject Mapping { get; set; }

        public int CloneIndex { get; private set; }

        public Guid DeviceId { get { return this.Device.Id; } }

        public Guid StateConditionId { get { return this.StateCondition.Id; } }

        public string StateConditionName { get { return this.StateCondition.StateCondition; } }

        public string DeviceName { get; set; }

        public bool DeviceNameChanged { get; set; }

        /// <summary>
        /// A clone joins DeviceName, the text from DeviceEventMappingDataObject.CloneName() and its
        /// index with spaces, so the second clone of "Door" reads "Door", that text, then "2"; the
        /// own row shows DeviceName alone.
        /// </summary>
        public string DisplayName
        {
            get { return this.IsClone ? string.Format("{0} {1} {2}", this.DeviceName, DeviceEventMappingDataObject.CloneName(), this.CloneIndex) : this.DeviceName; }
        }

        public string NetworkAddress { get; set; }

        public EventDataConditionData EventDataCondition { get; set; }

        public EventScheduleData AlarmSchedule { get; set; }

        public EventScheduleData LogSchedule { get; set; }

        public EventScheduleData ScriptSchedule { get; set; }

        public EventScriptData Script { get; set; }

        public bool AdditionalData { get; set; }

        public bool HasAlarmRecordingCameras { get; set; }

        /// <summary>
        /// Set only through MarkDirty and never reset in this class, so once dirty a row stays
        /// dirty for the life of the object.
        /// </summary>
        public bool IsDirty { get; private set; }

        public bool IsDeleted { get; set; }

        public bool IsClone { get { return this.CloneIndex > 0; } }

        public bool IsCompoundEvent { get { return this.Device is CompoundDeviceDataObject; } }

        /// <summary>
        /// Only clones and compound events can be deleted, and only the own row of a compound event
        /// can be renamed.
        /// </summary>
        public bool IsDeleteAble { get { return this.IsClone || this.IsCompoundEvent; } }

        public bool IsRenameAble { get { return this.IsCompoundEvent && !this.IsClone; } }

        public void MarkDirty()
        {
            this.IsDirty = true;
        }

        /// <summary>A new row for the same device and condition with these settings under the given clone index.</summary>
        public EventGridData CreateEventItemClone(int cloneIndex)
        {
            // MemberwiseClone is shallow: the clone shares Device, StateCondition and the
            // schedule, script and condition objects with the source, so assigning a new choice on
            // one row leaves the other untouched.
            var clone = (EventGridData)this.MemberwiseClone();
            clone.CloneIndex = cloneIndex;
            // The clone must not share the source row's mapping, so it starts without one, and
            // MarkDirty flags it as changed.
            clone.Mapping = null;
            clone.MarkDirty();
            return clone;
        }
    }

    /// <summary>The rows of one event tree node (event type and state condition), with the filter of the page.</summary>
    public class EventNodeDataModel
    {
        /// <summary>
        /// The list given to the constructor is kept, not copied, so AddClone, AddItems and
        /// deletions also change the caller's list.
        /// </summary>
        private readonly List<EventGridData> items;
        private IFilter filter;

        public EventNodeDataModel(EventTypeDataObject eventType, EventNodeData eventNodeData, List<EventGridData> items)
        {
            this.EventType = eventType;
            this.EventNodeData = eventNodeData;
            this.items = items;
        }

        public EventTypeDataObject EventType { get; private set; }

        public EventNodeData EventNodeData { get; private set; }

        /// <summary>Rows deleted in the grid; their mappings are removed on save.</summary>
        public List<EventGridData> DeletedItems { get; } = new List<EventGridData>();

        public void SetFilter(IFilter newFilter)
        {
            this.filter = newFilter;
        }

        public void ClearFilter()
        {
            this.filter = null;
        }

        /// <summary>
        /// A row passes when no filter is set or the filter matches its display name as text and
        /// its network address as an IP value; the result is a new list that callers can change
        /// without touching the model.
        /// </summary>
        public List<EventGridData> GetEventItems()
        {
            return this.items.Where(i => this.filter == null || this.filter.Match(new FilterValue(i.DisplayName, ValueDescriptor.StringValue), new FilterValue(i.NetworkAddress, ValueDescriptor.IPAddressValue))).ToList();
        }

        public List<EventGridData> GetUnfilteredEventItems()
        {
            return new List<EventGridData>(this.items);
        }

        /// <summary>
        /// Checks every row, filtered or not, case-insensitively in the current culture, so names
        /// of hidden rows also count as taken.
        /// </summary>
        public bool ExistsCompoundEventName(string name)
        {
            return this.items.Any(i => i.IsCompoundEvent && string.Equals(i.DeviceName, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// One past the highest clone index among rows of the same device and condition, e.g.
        /// indices 0 and 2 give 3, so gaps below the top are never filled; at least one such row
        /// must be present, or Max throws on the empty sequence.
        /// </summary>
        public int NextFreeCloneIndex(EventGridData data)
        {
            return this.items.Where(i => i.DeviceId == data.DeviceId && i.StateConditionId == data.StateConditionId).Max(i => i.CloneIndex) + 1;
        }

        public void AddClone(EventGridData clone)
        {
            this.items.Add(clone);
        }

        public void AddItems(IEnumerable<EventGridData> newItems)
        {
            this.items.AddRange(newItems);
        }

        /// <summary>
        /// The row leaves the list but stays in DeletedItems with IsDeleted set, so its mapping can
        /// still be removed on save.
        /// </summary>
        public void DeleteEventItem(EventGridData data)
        {
            this.items.Remove(data);
            data.IsDeleted = true;
            this.DeletedItems.Add(data);
        }

        public void DeleteDevice(Guid deviceId)
        {
            // ToList takes a snapshot first because DeleteEventItem removes rows from the list
            // being enumerated.
            foreach (var item in this.items.Where(i => i.DeviceId == deviceId).ToList())
            {
                this.DeleteEventItem(item);
            }
        }
    }

    /// <summary>One camera's additional-data recording choice for an event.</summary>
    public class AdditionalDataItem
    {
        public int CameraNumber { get; set; }

        public string CameraName { get; set; }

        public bool AdditionalDataRecording { get; set; }

        public bool IsDirty { get; private set; }

        public void MarkDirty()
        {
            this.IsDirty = true;
        }
    }

    /// <summary>The additional-data recording cameras of one device's event state condition.</summary>
    public class AdditionalDataModel
    {
        private readonly List<AdditionalDataItem> items;
        private IFilter filter;

        public AdditionalDataModel(Guid deviceId, Guid stateConditionId, List<AdditionalDataItem> items)
        {
            this.DeviceId = deviceId;
            this.StateConditionId = stateConditionId;
            this.items = items;
        }

        public Guid DeviceId { get; private set; }

        public Guid StateConditionId { get; private set; }

        public void SetFilter(IFilter newFilter)
        {
            this.filter = newFilter;
        }

        public List<AdditionalDataItem> GetDataItems()
        {
            // Filters on the camera number as an integer value; HasCamerasSelected ignores the
            // filter and looks at all items.
            return this.items.Where(i => this.filter == null || this.filter.Match(new FilterValue(i.CameraNumber, ValueDescriptor.IntegerValue))).ToList();
        }

        public List<AdditionalDataItem> GetUnfilteredDataItems()
        {
            return new List<AdditionalDataItem>(this.items);
        }

        public bool HasCamerasSelected()
        {
            return this.items.Any(i => i.AdditionalDataRecording);
        }
    }

    /// <summary>How a state of an event shows on maps (EventStateOnMapDataObject of the state condition).</summary>
    public class EventStateOnMapDataModel
    {
        public EventStateConditionDataObject StateCondition { get; set; }

        public string DisplayName { get; set; }

        public int Priority { get; set; }

        public int ColorArgb { get; set; }

        /// <summary>
        /// ColorArgb keeps alpha, red, green and blue in one int, so the alpha byte survives;
        /// ToString prints it as eight hex digits.
        /// </summary>
        public Color Color { get { return Color.FromArgb(this.ColorArgb); } }

        public bool Blinking { get; set; }

        public bool Enabled { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: enabled {1}, priority {2}, color {3:X8}, blinking {4}", this.DisplayName, this.Enabled, this.Priority, this.ColorArgb, this.Blinking);
        }
    }

    /// <summary>
    /// The page's cache: an EventNodeDataModel per event type and state condition, the schedule and script lists, and
    /// the additional-data models per device and state condition.
    /// </summary>
    public class EventGridDataModel
    {
        private readonly Dictionary<string, EventNodeDataModel> eventModels = new Dictionary<string, EventNodeDataModel>();
        private readonly Dictionary<string, AdditionalDataModel> additionalDataModels = new Dictionary<string, AdditionalDataModel>();
        private List<EventScheduleData> schedules;
        private List<EventScriptData> scripts;

        /// <summary>
        /// String concatenation turns a null condition into nothing, so null and empty give the
        /// same key, which matches the ?? string.Empty in SetEventModel.
        /// </summary>
        private static string Key(EventTypeDataObject eventType, string condition)
        {
            return eventType.Id + "|" + condition;
        }

        public IEnumerable<EventNodeDataModel> EventModels { get { return this.eventModels.Values; } }

        public IEnumerable<AdditionalDataModel> AdditionalDataModels { get { return this.additionalDataModels.Values; } }

        public bool IsEventModelAvailable(EventTypeDataObject eventType, string condition)
        {
            return this.eventModels.ContainsKey(Key(eventType, condition));
        }

        /// <summary>
        /// A null model is ignored; a model whose key already exists replaces the cached one.
        /// </summary>
        public void SetEventModel(EventNodeDataModel model)
        {
            if (model != null)
            {
                this.eventModels[Key(model.EventType, model.EventNodeData.EventDataCondition ?? string.Empty)] = model;
            }
        }

        /// <summary>
        /// Returns null on a miss, unlike GetAdditionalDataModel, which throws.
        /// </summary>
        public EventNodeDataModel GetEventModel(EventTypeDataObject eventType, string condition)
        {
            EventNodeDataModel model;
            return this.eventModels.TryGetValue(Key(eventType, condition), out model) ? model : null;
        }

        /// <summary>
        /// The lists count as loaded once set, even when empty, until ClearGlobalLists sets them
        /// back to null.
        /// </summary>
        public bool IsScheduleDataAvailable()
        {
            return this.schedules != null;
        }

        public void SetSchedules(List<EventScheduleData> list)
        {
            this.schedules = list;
        }

        public List<EventScheduleData> GetSchedules()
        {
            return this.schedules;
        }

        public bool IsScriptDataAvailable()
        {
            return this.scripts != null;
        }

        public void SetScripts(List<EventScriptData> list)
        {
            this.scripts = list;
        }

        public List<EventScriptData> GetScripts()
        {
            return this.scripts;
        }

        public bool IsAdditionalDataModelAvailable(Guid deviceId, Guid stateConditionId)
        {
            // All three additional-data methods build the key the same way: deviceId, "|",
            // stateConditionId.
            return this.additionalDataModels.ContainsKey(deviceId + "|" + stateConditionId);
        }

        public void SetAdditionalDataModel(AdditionalDataModel model)
        {
            this.additionalDataModels[model.DeviceId + "|" + model.StateConditionId] = model;
        }

        public AdditionalDataModel GetAdditionalDataModel(Guid deviceId, Guid stateConditionId)
        {
            // The indexer throws KeyNotFoundException for a model that was never set, so callers
            // check IsAdditionalDataModelAvailable first.
            return this.additionalDataModels[deviceId + "|" + stateConditionId];
        }

        /// <summary>A renamed compound event: every row of the device in every cached model takes the name.</summary>
        public void UpdateDeviceName(Guid deviceId, string name)
        {
            // Uses the unfiltered rows so that rows hidden by a filter are renamed too; the
            // returned lists are copies but hold the same row objects, so the changes reach the
            // models.
            foreach (var item in this.eventModels.Values.SelectMany(m => m.GetUnfilteredEventItems()).Where(i => i.DeviceId == deviceId))
            {
                item.DeviceName = name;
                item.DeviceNameChanged = true;
                item.MarkDirty();
            }
        }

        /// <summary>New compound event rows go into the cached models of their event type and condition.</summary>
        public void AddCompoundEvents(List<EventGridData> newItems)
        {
            foreach (var model in this.eventModels.Values)
            {
                // A model without a condition takes every new row of its event type, and a model
                // with one takes only rows whose state condition name equals it, so one row can
                // land in several models.
                model.AddItems(newItems.Where(i => i.StateCondition.EventType == model.EventType
                    && (string.IsNullOrEmpty(model.EventNodeData.EventDataCondition) || i.StateConditionName == model.EventNodeData.EventDataCondition)));
            }
        }

        public void DeleteDevice(Guid deviceId)
        {
            foreach (var model in this.eventModels.Values)
            {
                model.DeleteDevice(deviceId);
            }
        }

        /// <summary>
        /// Resets only the schedule and script lists; Clear empties the node and additional-data
        /// caches but keeps these lists, so a full reset needs both calls.
        /// </summary>
        public void ClearGlobalLists()
        {
            this.schedules = null;
            this.scripts = null;
        }

        public void Clear()
        {
            this.eventModels.Clear();
            this.additionalDataModels.Clear();
        }
    }
}
