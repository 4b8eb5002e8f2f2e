/*
 * Holds the editable state of one compound event, a name, a condition operation and a list of
 * conditions, and a model that edits it. Each condition is keyed by an event key and collects the
 * data objects chosen for that key. Objects are added one item at a time, and a condition is
 * dropped once its last object is removed. CompoundEventModel forwards each edit to the current
 * CompoundEvent with debug logging and caches lists of selectable object items per ObjectItemKey.
 * It can narrow those lists with an optional display-name filter and mark which items already
 * belong to a matching condition. Static helpers split backslash-separated state paths into
 * device, state name and state value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using log4net;

using Ixdalin.Vms.Filter;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    /// <summary>
    /// Compound event under edit: at most one condition per distinct key (as compared with ==),
    /// combined by conditionOp.
    /// </summary>
    class CompoundEvent
    {
        private string name;
        /// <summary>
        /// How the conditions are combined; Clear resets it to And.
        /// </summary>
        private ConditionOperation conditionOp;
        /// <summary>
        /// Conditions in insertion order until Sort is called; emptied in place by Clear, never
        /// replaced.
        /// </summary>
        private readonly List<CompoundEventCondition> conditions = new List<CompoundEventCondition>();

        /// <summary>
        /// The default state is an empty name, And and no conditions, all set through Clear.
        /// </summary>
        public CompoundEvent()
        {
            Clear();
        }

        /// <summary>
        /// Starts with no conditions; name and operation are taken as given, including null for the
        /// name.
        /// </summary>
        public CompoundEvent(string name, ConditionOperation conditionOp)
        {
            this.name = name;
            this.conditionOp = conditionOp;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public ConditionOperation ConditionOp
        {
            get { return conditionOp; }
            set { conditionOp = value; }
        }

        public int Count
        {
            get { return conditions.Count; }
        }

        public bool IsEmpty()
        {
            return conditions.Count == 0;
        }

        /// <summary>
        /// Yields straight from the live list, so adding or removing conditions while a caller is
        /// still iterating makes the List enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<CompoundEventCondition> GetEventConditions()
        {
            foreach (CompoundEventCondition condition in conditions)
            {
                yield return condition;
            }
        }

        /// <summary>
        /// Adds the object to the first condition whose Key == item.Key, and op is then ignored.
        /// Otherwise it creates a condition with op. Example: adding two items with the same key,
        /// first with Or and then with And, gives one condition holding both objects with ObjectOp
        /// Or.
        /// </summary>
        public void AddItem(CompoundEventItem item, ObjectOperator op)
        {
            // look, if the event is already there
            for (int i = 0; i < conditions.Count; i++)
            {
                CompoundEventCondition condition = conditions[i];
                if (condition.Key == item.Key)
                {
                    // The object's type passed here is the key's DeviceType, which is the
                    // dataObjectType given to the CompoundEventItem constructor.
                    condition.AddEventObject(item.ObjectId, item.Key.DeviceType, item.ObjectDisplayname);
                    return;
                }
            }

            // event with state name and value is not there, add it
            CompoundEventCondition newCondition = new CompoundEventCondition(item.Key, op);
            newCondition.AddEventObject(item.ObjectId, item.Key.DeviceType, item.ObjectDisplayname);
            newCondition.ObjectOp = op;
            conditions.Add(newCondition);
        }

        /// <summary>
        /// Removes the object from the first condition with an equal key and drops that condition
        /// if it is then empty. An item whose key matches no condition is a no-op.
        /// </summary>
        public void RemoveItem(CompoundEventItem item)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                CompoundEventCondition condition = conditions[i];
                if (condition.Key == item.Key)
                {
                    condition.RemoveEventObject(item.ObjectId);
                    if (condition.IsEmpty())
                    {
                        conditions.Remove(condition);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Matches on state name, value and device type rather than on key equality, and StatePath
        /// is not compared. Removes the whole first matching condition together with all its
        /// objects.
        /// </summary>
        public void RemoveCondition(string stateName, string stateValue, Type deviceType)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                CompoundEventCondition condition = conditions[i];
                if (condition.Key.StateName == stateName && condition.Key.StateValue == stateValue && condition.Key.DeviceType == deviceType)
                {
                    conditions.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Orders conditions with CompareByEvent, then orders each condition's own object list.
        /// </summary>
        public void Sort()
        {
            conditions.Sort(CompoundEventCondition.CompareByEvent);
            for (int i = 0; i < conditions.Count; i++)
            {
                conditions[i].SortObjectList();
            }
        }

        /// <summary>
        /// Resets name, operation and conditions; the constructor without arguments relies on this.
        /// </summary>
        public void Clear()
        {
            name = string.Empty;
            conditionOp = ConditionOperation.And;
            conditions.Clear();
        }
    }
}

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    /// <summary>
    /// Item of a compound event
    /// </summary>
    class CompoundEventItem
    {
        private readonly EventKey key;
        private readonly Guid objectId;
        private readonly string objectDisplayname;

        /// <summary>
        /// Constructor of the CompoundEventItem class
        /// </summary>
        /// <param name="stateName">State change event name</param>
        /// <param name="stateValue">State value name</param>
        /// <param name="statePath">Path containing device type, name, state name and state value</param>
        /// <param name="objectId">Id of the data object linked to this item</param>
        /// <param name="dataObjectType">Type of the data object linked to this item</param>
        /// <param name="objectDisplayname">Display name of the data object</param>
        public CompoundEventItem(string stateName, string stateValue, string statePath, Guid objectId, Type dataObjectType, string objectDisplayname)
        {
            // The item's data object type becomes the key's DeviceType.
            this.key = new EventKey(stateName, stateValue, statePath, dataObjectType);
            this.objectId = objectId;
            this.objectDisplayname = objectDisplayname;
        }

        public EventKey Key
        {
            get { return key; }
        }

        public string StateName
        {
            get { return key.StateName; }
        }

        public string StateValue
        {
            get { return key.StateValue; }
        }

        public string StatePath
        {
            get { return key.StatePath; }
        }

        public Guid ObjectId
        {
            get { return objectId; }
        }

        public string ObjectDisplayname
        {
            get { return objectDisplayname; }
        }
    }
}

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    /// <summary>
    /// Editing model behind the compound event UI: the current event, cached object lists, the
    /// selected object key, the current event key and an optional filter.
    /// </summary>
    class CompoundEventModel
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CompoundEventModel));
        /// <summary>
        /// Cache of unfiltered object item lists per key; the stored lists are the callers' own
        /// references.
        /// </summary>
        private readonly Dictionary<ObjectItemKey, List<CompoundObjectItem>> objectItems = new Dictionary<ObjectItemKey, List<CompoundObjectItem>>();
        private CompoundEvent compoundEvent = new CompoundEvent();
        /// <summary>
        /// Selected object key; only stored and returned, never read by the model's other methods.
        /// </summary>
        private ObjectItemKey objectItemKey;
        /// <summary>
        /// Key of the event currently being edited. It is null until one of the SetCurrentEventItem
        /// overloads is called.
        /// </summary>
        private EventKey currentEventItem;
        /// <summary>
        /// When null, GetFilteredObjectItems returns cached lists unfiltered.
        /// </summary>
        private IFilter currentFilter;

        public CompoundEvent CompoundEvent
        {
            get { return compoundEvent; }
            set { compoundEvent = value; }
        }

        public ObjectItemKey SelectedObjectItem
        {
            get { return objectItemKey; }
            set { objectItemKey = value; }
        }

        public bool AreObjectItemsAvailable(ObjectItemKey key)
        {
            return objectItems.ContainsKey(key);
        }

        /// <summary>
        /// Stores the list for key, replacing any previous list for that key.
        /// </summary>
        public void AddObjectItems(ObjectItemKey key, List<CompoundObjectItem> items)
        {
            if (objectItems.ContainsKey(key))
            {
                objectItems[key] = items;
            }
            else
            {
                objectItems.Add(key, items);
            }
        }

        /// <summary>
        /// Returns null when nothing is cached for key, which is distinct from an empty list. With
        /// a filter, it builds a new list of items whose DisplayName alone, passed as a single
        /// string FilterValue, matches. Without a filter, it returns the cached list itself, so
        /// changes to it alter the cache.
        /// </summary>
        public List<CompoundObjectItem> GetFilteredObjectItems(ObjectItemKey key)
        {
            List<CompoundObjectItem> allItems;
            if (objectItems.ContainsKey(key))
            {
                allItems = objectItems[key];
            }
            else
            {
                return null;
            }

            if (currentFilter != null)
            {
                List<CompoundObjectItem> filteredList = new List<CompoundObjectItem>();
                foreach (CompoundObjectItem item in allItems)
                {
                    if (currentFilter.Match(new FilterValue[] { new FilterValue(item.DisplayName, ValueDescriptor.StringValue) }))
                    {
                        filteredList.Add(item);
                    }
                }
                return filteredList;
            }
            else
            {
                return allItems;
            }
        }

        /// <summary>
        /// Counts the cached list ignoring the filter; 0 when the key was never cached.
        /// </summary>
        public int NumberOfUnfilteredObjects(ObjectItemKey key)
        {
            if (objectItems.ContainsKey(key))
            {
                return objectItems[key].Count;
            }

            return 0;
        }

        /// <summary>
        /// Clears Enabled on every given item first, then sets it for items whose ObjectId equals
        /// an object in any condition with the key's state name, state value and device type.
        /// Example: items A, B, C with only B in a matching condition leave only B enabled.
        /// </summary>
        public void UpdateEnabledState(ObjectItemKey key, List<CompoundObjectItem> items)
        {
            foreach (CompoundObjectItem item in items)
            {
                item.Enabled = false;
            }

            foreach (CompoundEventCondition condition in compoundEvent.GetEventConditions())
            {
                if (condition.StateName == key.StateName && condition.StateValue == key.StateValue && condition.Key.DeviceType.Equals(key.DeviceType))
                {
                    foreach (CompoundEventObject obj in condition.GetObjects())
                    {
                        foreach (CompoundObjectItem item in items)
                        {
                            if (item.ObjectId.Equals(obj.Id))
                            {
                                item.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the cache, so AreObjectItemsAvailable then returns false for every key.
        /// </summary>
        public void ClearObjectItems()
        {
            if (objectItems != null)
            {
                objectItems.Clear();
            }
        }

        public void SetFilter(IFilter filter)
        {
            currentFilter = filter;
        }

        public void ClearFilter()
        {
            currentFilter = null;
        }

        public void AddItem(CompoundEventItem item, ObjectOperator op)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("add item {0}-{1}-{2}-{3}-{4}-{5}", item.StateName, item.StateValue, item.StatePath, item.ObjectId, item.ObjectDisplayname, op);
            }
            compoundEvent.AddItem(item, op);
        }

        public void RemoveItem(CompoundEventItem item)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("remove item {0}-{1}-{2}-{3}-{4}", item.StateName, item.StateValue, item.StatePath, item.ObjectId, item.ObjectDisplayname);
            }
            compoundEvent.RemoveItem(item);
        }

        public void RemoveCondition(string stateName, string stateValue, Type deviceType)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("remove item {0}-{1}-{2}", stateName, stateValue, deviceType.ToString());
            }
            compoundEvent.RemoveCondition(stateName, stateValue, deviceType);
        }

        public void SortItems()
        {
            compoundEvent.Sort();
        }

        public void SetConditionOperation(ConditionOperation op)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("set condition {0}", op);
            }
            compoundEvent.ConditionOp = op;
        }

        /// <summary>
        /// Toggles And to Or; any other current value becomes And.
        /// </summary>
        public void SwitchConditionOperation()
        {
            ConditionOperation newOp = compoundEvent.ConditionOp == ConditionOperation.And ? ConditionOperation.Or : ConditionOperation.And;
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("set condition {0}", newOp);
            }
            compoundEvent.ConditionOp = newOp;
        }

        /// <summary>
        /// Matches on state name, value and path (not device type) and sets op on every matching
        /// condition, not just the first.
        /// </summary>
        public void SetObjectOperation(string stateName, string stateValue, string statePath, ObjectOperator op)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("set object condition {0} for {1}-{2}-{3}", op, stateName, stateValue, statePath);
            }

            foreach (CompoundEventCondition condition in compoundEvent.GetEventConditions())
            {
                if (condition.StateName == stateName && condition.StateValue == stateValue && condition.StatePath == statePath)
                {
                    condition.ObjectOp = op;
                }
            }
        }

        /// <summary>
        /// Toggles only the first matching condition and returns true with its new operator. With
        /// no match, it returns false and reports And.
        /// </summary>
        public bool SwitchObjectOperation(string stateName, string stateValue, string statePath, out ObjectOperator op)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("switch object condition for {0}-{1}-{2}", stateName, stateValue, statePath);
            }

            foreach (CompoundEventCondition condition in compoundEvent.GetEventConditions())
            {
                if (condition.StateName == stateName && condition.StateValue == stateValue && condition.StatePath == statePath)
                {
                    op = (condition.ObjectOp == ObjectOperator.And) ? ObjectOperator.Or : ObjectOperator.And;
                    condition.ObjectOp = op;
                    return true;
                }
            }
            op = ObjectOperator.And;
            return false;
        }

        /// <summary>
        /// Clears the current event in place, so references held elsewhere see the reset too.
        /// </summary>
        public void ClearCompoundEvent()
        {
            if (compoundEvent != null)
            {
                compoundEvent.Clear();
            }
        }

        /// <summary>
        /// Builds a new key; it does not look up an existing condition.
        /// </summary>
        public void SetCurrentEventItem(string stateName, string stateValue, string statePath, Type deviceType)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("set current event item for {0}-{1}-{2}", stateName, stateValue, statePath);
            }
            currentEventItem = new EventKey(stateName, stateValue, statePath, deviceType);
        }

        public void SetCurrentEventItem(EventKey item)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("set current event item for {0}-{1}-{2}", item.StateName, item.StateValue, item.StatePath);
            }
            currentEventItem = item;
        }

        public EventKey GetCurrentEventItem()
        {
            if (Logger.IsDebugEnabled && currentEventItem != null)
            {
                Logger.DebugFormat("get current event item for {0}-{1}-{2}", currentEventItem.StateName, currentEventItem.StateValue, currentEventItem.StatePath);
            }
            return currentEventItem;
        }

        /// <summary>
        /// Returns the condition whose Key == currentEventItem. If there is none, it returns a new
        /// condition for that key that is not added to the compound event, so edits to it are not
        /// kept unless it is added.
        /// </summary>
        public CompoundEventCondition GetCurrentConditionItem()
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("get current condition item for {0}-{1}-{2}", currentEventItem.StateName, currentEventItem.StateValue, currentEventItem.StatePath);
            }
            foreach (CompoundEventCondition condition in compoundEvent.GetEventConditions())
            {
                if (condition.Key == currentEventItem)
                {
                    return condition;
                }
            }
            return new CompoundEventCondition(currentEventItem);
        }

        /// <summary>
        /// Finds the first condition, in list order, holding an object with the same Id; null when
        /// none does.
        /// </summary>
        public CompoundEventCondition GetConditionItem(CompoundEventObject compoundEventObject)
        {
            foreach (CompoundEventCondition condition in compoundEvent.GetEventConditions())
            {
                foreach (CompoundEventObject obj in condition.GetObjects())
                {
                    if (obj.Id.Equals(compoundEventObject.Id))
                    {
                        return condition;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds "device.state.value" from the path's tokens; empty when the path has fewer than
        /// five tokens.
        /// </summary>
        internal static string GetConditionName(CompoundEventCondition condition)
        {
            string statePath = condition.StatePath;
            string deviceName;
            string stateName;
            string stateValue;

            if (!SplitConditionPath(statePath, out deviceName, out stateName, out stateValue))
            {
                return string.Empty;
            }

            return string.Format("{0}.{1}.{2}", deviceName, stateName, stateValue);
        }

        /// <summary>
        /// Splits on backslash and takes tokens 2, 3 and 4; tokens 0 and 1 and any after the fifth
        /// are ignored. Example: "a\b\D\S\V" gives D, S and V. With fewer than five tokens, it
        /// returns false with all three outputs empty. A null path throws on Split.
        /// </summary>
        internal static bool SplitConditionPath(string path, out string deviceName, out string stateName, out string stateValue)
        {
            deviceName = string.Empty;
            stateName = string.Empty;
            stateValue = string.Empty;

            string[] tokens = path.Split('\\');
            if (tokens.Length < 5)
            {
                return false;
            }
            deviceName = tokens[2];
            stateName = tokens[3];
            stateValue = tokens[4];
            return true;
        }

        /// <summary>
        /// Same token rule as SplitConditionPath, returning only token 4, or empty.
        /// </summary>
        internal static string GetStateValueText(string path)
        {
            string[] tokens = path.Split('\\');
            if (tokens.Length < 5)
            {
                return string.Empty;
            }
            return tokens[4];
        }
    }
}

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    /// <summary>
    /// Represents a data object by id, type and display name
    /// </summary>
    class CompoundEventObject : INamedObject
    {
        /// <summary>
        /// Identity of the object; conditions and GetConditionItem compare objects by this Id.
        /// </summary>
        private readonly Guid id;
        private readonly Type dataObjectType;
        /// <summary>
        /// Mutable, unlike id and type, so the name shown can be changed later.
        /// </summary>
        private string displayName;

        /// <summary>
        /// Constructor of the CompoundEventObject class
        /// </summary>
        /// <param name="id">Id of the data object</param>
        /// <param name="dataObjectType">Type of the data object</param>
        /// <param name="displayName">Display name of the data object</param>
        public CompoundEventObject(Guid id, Type dataObjectType, string displayName)
        {
            this.id = id;
            this.dataObjectType = dataObjectType;
            this.displayName = displayName;
        }

        /// <summary>
        /// Id of the data object
        /// </summary>
        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// Display name of the data object
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        /// <summary>
        /// Type of the data object
        /// </summary>
        public Type DataObjectType
        {
            get { return dataObjectType; }
        }

        /// <summary>
        /// A null object counts as a null name, and String.Compare sorts null before any string,
        /// including the empty string.
        /// </summary>
        public static int CompareByDisplayname(CompoundEventObject a, CompoundEventObject b)
        {
            return String.Compare(a == null ? null : a.displayName, b == null ? null : b.displayName);
        }
    }
}

namespace Ixdalin.Vms.Config.CompoundEvents.Model
{
    /// <summary>
    /// Selectable object row cached by the model; Enabled marks membership in the matching
    /// condition.
    /// </summary>
    class CompoundObjectItem
    {
        private readonly Guid objectId;
        private readonly Type dataType;
        private readonly string displayName;
        /// <summary>
        /// Written only through the setter; UpdateEnabledState sets it.
        /// </summary>
        private bool enabled;

        public CompoundObjectItem(Guid objectId, Type dataType, string displayName)
        {
            this.objectId = objectId;
            this.dataType = dataType;
            this.displayName = displayName;
        }

        public Guid ObjectId
        {
            get { return objectId; }
        }

        public Type DataType
        {
            get { return dataType; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Same null handling as CompoundEventObject.CompareByDisplayname: null objects and names
        /// sort first.
        /// </summary>
        public static int CompareByDisplayname(CompoundObjectItem a, CompoundObjectItem b)
        {
            return String.Compare(a == null ? null : a.displayName, b == null ? null : b.displayName);
        }
    }
}
