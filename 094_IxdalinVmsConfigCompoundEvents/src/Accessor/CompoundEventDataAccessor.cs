/*
 * Bridges the compound-event editor model and the object repository: it reads a stored compound
 * event into a CompoundEvent with its condition items, lists candidate devices for a state, and
 * writes an edited CompoundEvent back. Every device it reads or lists is cached by id in the
 * devices map, and saving resolves condition objects only through that map. An object must
 * therefore have come from GetCompoundEvent or GetObjectItems before SaveCompoundEvent runs.
 * CreateCompoundEvent or GetCompoundEvent must be called first: it sets the data object that
 * saving fills and the createDevice flag that decides between adding a new compound device and
 * renaming the existing one.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Config.CompoundEvents.Model;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Vms.Events;

namespace Ixdalin.Vms.Config.CompoundEvents.Accessor
{
    internal class CompoundEventDataAccessor
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CompoundEventDataAccessor));

        private ObjectBroker broker;

        /// <summary>
        /// Target of SaveCompoundEvent: a fresh object after CreateCompoundEvent, or the stored one
        /// after GetCompoundEvent.
        /// </summary>
        private CompoundEventDataObject compEventDo;
        /// <summary>
        /// Only set by GetCompoundEvent; SaveCompoundEvent renames it when createDevice is false.
        /// </summary>
        private CompoundDeviceDataObject compDeviceDo;

        /// <summary>
        /// Id-to-data-object cache filled while reading and listing; SaveCompoundEvent looks up
        /// every condition object here, and the first entry stored for an id is the one kept.
        /// </summary>
        private readonly Dictionary<Guid, CoreDataObject> devices = new Dictionary<Guid, CoreDataObject>();
        /// <summary>
        /// Maps event type id to runtime device type; GetEventTypes loads it once and it is never
        /// refreshed.
        /// </summary>
        private readonly Dictionary<Guid, Type> eventTypes = new Dictionary<Guid, Type>();

        /// <summary>
        /// True after CreateCompoundEvent, so saving adds a new CompoundDeviceDataObject; false
        /// otherwise, so saving only renames compDeviceDo.
        /// </summary>
        private bool createDevice;
        private IEventDataObjectFilter filter;

        public CompoundEventDataAccessor(ObjectBroker broker)
        {
            this.broker = broker;
            filter = new EventDataObjectFilter(broker);
            createDevice = false;
        }

        public CompoundEvent CreateCompoundEvent(string defaultName, ConditionOperation op)
        {
            Logger.DebugFormat("create new compoundEvent with {0} {1}", defaultName, op);
            // Starts with an empty data object; nothing reaches the broker until
            // SaveCompoundEvent.
            compEventDo = new CompoundEventDataObject();
            createDevice = true;
            return new CompoundEvent(defaultName, op);
        }

        public CompoundEvent GetCompoundEvent(CompoundEventDataObject compoundEventDo, CompoundDeviceDataObject compDeviceDo)
        {
            compEventDo = compoundEventDo;
            this.compDeviceDo = compDeviceDo;
            createDevice = false;
            // Event types must be loaded before GetEventType maps the device types below.
            GetEventTypes();
            // Any gating other than AND becomes Or.
            var result = new CompoundEvent(compoundEventDo.DisplayName,
                                           (compoundEventDo.Gating == Gating.AND
                                                ? ConditionOperation.And
                                                : ConditionOperation.Or));

            Logger.DebugFormat("read from existing compoundEvent with {0} {1}", result.Name, result.ConditionOp);
            // Each device of each stored condition item becomes one model item carrying that
            // item's gating, so a condition item with three devices yields three AddItem calls
            // sharing one state name, value and gating.
            foreach (var conditionItem in compEventDo.EventConditionItems)
            {
                foreach (var cdo in conditionItem.Devices)
                {
                    var devId = cdo.Id;
                    // Registering the device here is what lets SaveCompoundEvent resolve it later.
                    AddCoreDataObject(devId, cdo);
                    //The event type could be a base type of the device returned from objectrepository
                    Type eventType = GetEventType(cdo.GetType());

                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("type mapping: {0} to {1}", cdo.GetType().FullName, eventType.FullName);
                        Logger.DebugFormat("add item {0}-{1}-{2}-{3}-{4}",
                            conditionItem.StateName, conditionItem.StateValue, conditionItem.DisplayName,
                            cdo.DisplayName, (conditionItem.Gating == Gating.AND
                                ? ObjectOperator.And
                                : ObjectOperator.Or));
                    }
                    result.AddItem(new CompoundEventItem(conditionItem.StateName, conditionItem.StateValue, conditionItem.DisplayName,
                                                         devId, eventType, cdo.DisplayName),
                                   conditionItem.Gating == Gating.AND ? ObjectOperator.And : ObjectOperator.Or);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first loaded event type, in dictionary order, that equals the device type or
        /// is a base class of it; when none matches, it returns the device type itself. For
        /// example, a device whose class derives from a registered type maps to that registered
        /// type.
        /// </summary>
        private Type GetEventType(Type device)
        {
            foreach (Type eventType in eventTypes.Values)
            {
                if (device.Equals(eventType) || device.IsSubclassOf(eventType))
                {
                    return eventType;
                }
            }

            return device;
        }

        private void GetEventTypes()
        {
            // Loads once per accessor; later calls reuse the map.
            if (eventTypes.Count > 0)
            {
                return;
            }

            foreach (EventTypeDataObject eventTypeDo in broker[typeof(EventTypeDataObject)])
            {
                Guid id = eventTypeDo.Id;
                if (!eventTypes.ContainsKey(id))
                {
                    // The stored string is resolved as a type name through Type.GetType.
                    Type eventType = Type.GetType(eventTypeDo.DeviceDataObject);
                    eventTypes.Add(id, eventType);
                }
            }
        }

        /// <summary>
        /// Lists every repository object of the key's device type that accepts the key's state, and
        /// registers each one in devices so it can be saved later.
        /// </summary>
        public List<CompoundObjectItem> GetObjectItems(ObjectItemKey key)
        {
            var result = new List<CompoundObjectItem>();
            foreach (CoreDataObject baseCdo in broker[key.DeviceType])
            {
                //Base device type could not accept this event type, skip it
                if (!filter.EventTypeMatchesDevice(key.StateName, baseCdo))
                {
                    continue;
                }

                Guid id = baseCdo.Id;
                AddCoreDataObject(id, baseCdo);
                result.Add(new CompoundObjectItem(id, key.DeviceType, baseCdo.DisplayName));
            }

            return result;
        }

        public bool ExistsCompoundName(string compoundName)
        {
            // True when any compound event data object has that display name.
            return broker[typeof(CompoundEventDataObject)].Filter("DisplayName", compoundName).Exists();
        }

        /// <summary>
        /// Rebuilds the data object's condition items from the model. Returns the new compound
        /// device when creating, or null when editing.
        /// </summary>
        public CompoundDeviceDataObject SaveCompoundEvent(CompoundEvent compoundEvent)
        {
            CompoundDeviceDataObject result = null;
            compEventDo.DisplayName = compoundEvent.Name;
            compEventDo.Gating = (compoundEvent.ConditionOp == ConditionOperation.And) ? Gating.AND : Gating.OR;
            // Cleared first so the saved items mirror the model exactly instead of being appended
            // to the loaded ones.
            compEventDo.EventConditionItems.Clear();

            foreach (CompoundEventCondition condition in compoundEvent.GetEventConditions())
            {
                var conditionItem = new EventConditionItem();
                conditionItem.Gating = condition.ObjectOp == ObjectOperator.And ? Gating.AND : Gating.OR;
                conditionItem.StateName = condition.StateName;
                conditionItem.StateValue = condition.StateValue;
                conditionItem.DisplayName = condition.StatePath;
                foreach (var obj in condition.GetObjects())
                {
                    // Every object id must already be in devices, put there by GetCompoundEvent or
                    // GetObjectItems.
                    var dataObj = devices[obj.Id];
                    if (dataObj == null)
                    {
                        throw new InvalidOperationException("CoreDataObject is not available to id=" + obj.Id);
                    }

                    conditionItem.Devices.Add(dataObj);
                }

                compEventDo.EventConditionItems.Add(conditionItem);
            }

            // Only a newly created compound event is added to the broker; an edited one keeps its
            // device, which only gets the new name.
            if (createDevice)
            {
                result = new CompoundDeviceDataObject(compEventDo);
                result.DisplayName = compEventDo.DisplayName;
                result.CompoundEventDataObject = compEventDo;

                broker.Add(result);
            }
            else
            {
                compDeviceDo.DisplayName = compEventDo.DisplayName;
            }

            return result;
        }

        /// <summary>
        /// Keeps the first object registered for an id and ignores later duplicates.
        /// </summary>
        private void AddCoreDataObject(Guid id, CoreDataObject cdo)
        {
            if (!devices.ContainsKey(id))
            {
                devices.Add(id, cdo);
            }

            Logger.DebugFormat("devices.Count={0}", devices.Count);
        }
    }
}
