/*
 * Builds an in-memory snapshot of the device configuration known to an event manager, and writes
 * it to the log. Init must run first: it stores the manager and creates the four empty collections
 * that the later calls fill. GetConfigurationData walks every device the manager reports. For each
 * device that implements IDeviceLocal it records the adapter type name and builds an
 * EntityCategory, and two helpers fill in that entry's peak and state event type ids. The helpers
 * also register each event type once in lookup tables shared by all devices. ShowConfigurationData
 * only reads those collections and logs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator;
using log4net;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Configuration
{
    public class ConfigurationData : IConfigurationData
    {
        /// <summary>
        /// Set by Init and read by GetConfigurationData, so calling GetConfigurationData before
        /// Init dereferences null and throws.
        /// </summary>
        private IEventManager eventManager;

        /// <summary>
        /// Holds full runtime type names of adapter classes; being a set, many devices on one
        /// adapter class add a single entry.
        /// </summary>
        public HashSet<string> DeviceAdapters { get; private set; }

        /// <summary>
        /// Keyed by device id; when two devices report the same id, the first is kept and the
        /// second is logged and dropped.
        /// </summary>
        public IDictionary<Guid, EntityCategory> Devices { get; private set; }

        /// <summary>
        /// Shared by all devices and keyed by event type id, so a type reported by several device
        /// types is stored once, from whichever device is seen first.
        /// </summary>
        public IDictionary<string, PeakEventTypeDescriptor> PeakEvents { get; private set; }

        public IDictionary<string, StateChangeEventTypeDescriptor> StateEvents { get; private set; }

        /// <summary>
        /// Replaces all four collections with new empty ones, so a repeated Init discards earlier
        /// results; GetConfigurationData itself never clears them.
        /// </summary>
        public void Init(IEventManager manager)
        {
            this.eventManager = manager;
            this.DeviceAdapters = new HashSet<string>();
            this.Devices = new Dictionary<Guid, EntityCategory>();
            this.PeakEvents = new Dictionary<string, PeakEventTypeDescriptor>();
            this.StateEvents = new Dictionary<string, StateChangeEventTypeDescriptor>();
        }

        public void GetConfigurationData()
        {
            foreach (var device in this.eventManager.GetAllDevices())
            {
                string deviceName = device.Name;
                Guid uniqueId = device.Id;

                // Devices that are not IDeviceLocal are only logged and skipped: they add no
                // adapter, no entry and no event types.
                if (device is IDeviceLocal deviceLocal)
                {
                    IDeviceTypeDesc typeDesc = deviceLocal.TypeDescriptor;
                    string typeId = typeDesc.DeviceTypeId;
                    string deviceType = typeDesc.DeviceType.ToString();

                    // The adapter is identified by the full name of its runtime class, not by
                    // instance, so distinct adapter objects of one class collapse to one name.
                    string deviceAdapter = deviceLocal.DeviceAdapter.GetType().FullName;

                    Logger.InfoFormat(
                        "Device deviceTypeId='{0}' deviceName='{1}' deviceType='{2}' guid='{3}' adapter='{4}'",
                        typeId,
                        deviceName,
                        deviceType,
                        uniqueId,
                        deviceAdapter);

                    this.DeviceAdapters.Add(deviceAdapter);

                    // The empty arrays are placeholders that both helpers overwrite; ShowDevices
                    // later reads their Length.
                    var entityCategory = new EntityCategory
                    {
                        EntityId = uniqueId,
                        EntityCategoryId = typeId,
                        DeviceName = deviceName,
                        DeviceAdapter = deviceAdapter,
                        PeakEventTypeIds = Array.Empty<string>(),
                        StateEventTypeIds = Array.Empty<string>()
                    };

                    // The helpers run before the Add so the stored entry is complete. They also
                    // register event types and the adapter name even when the Add below then
                    // rejects a duplicate id.
                    GetPeakEventsFromDeviceType(typeDesc, entityCategory);
                    GetStateEventsFromDeviceType(typeDesc, entityCategory);

                    try
                    {
                        // Dictionary.Add throws ArgumentException on an existing key; catching it
                        // keeps the loop going. For example, two devices with one Guid leave only
                        // the first in Devices.
                        this.Devices.Add(uniqueId, entityCategory);
                    }
                    catch (ArgumentException ex)
                    {
                        Logger.ErrorFormat("Device guid='{0}' name='{1}' can't be added - {2}", uniqueId, deviceName, ex.Message);
                    }
                }
                else
                {
                    Logger.ErrorFormat("deviceLocal == null");
                }
            }
        }

        /// <summary>
        /// Collects the device type's state event type ids into the device entry. Each id not yet
        /// known is registered, along with its state names.
        /// </summary>
        private void GetStateEventsFromDeviceType(IDeviceTypeDesc deviceTypeDesc, EntityCategory deviceConfig)
        {
            var stateEventTypes = deviceTypeDesc.StateEventTypes; // IDictionary<string, IDeviceEventBinding<IStateEventTypeDesc>>
            int count = stateEventTypes.Count;
            Logger.InfoFormat("  State Events count='{0}'", count);

            var stateEventTypeIds = new List<string>();

            // The bindings' dictionary keys are ignored; ids come from each EventType. An id is
            // appended for every binding, so two bindings sharing one event type id list it twice
            // for the device.
            foreach (var item in stateEventTypes.Values)
            {
                IStateEventTypeDesc stateEventType = item.EventType;
                string stateEventTypeId = stateEventType.EventTypeId;
                string stateEnum = stateEventType.StateEnum.ToString();
                string stateEvent = stateEventType.GetType().FullName;

                Logger.InfoFormat("    stateEventTypeId='{0}' stateEventType='{1}' stateEnum='{2}'", stateEventTypeId, stateEvent, stateEnum);

                stateEventTypeIds.Add(stateEventTypeId);

                // First registration wins: state names from a later device type with the same id
                // are neither merged nor compared.
                if (!this.StateEvents.ContainsKey(stateEventTypeId))
                {
                    var stateEventTypeDescriptor = new StateChangeEventTypeDescriptor
                    {
                        StateChangeEventTypeId = stateEventTypeId,
                        StateEnumTypeName = stateEnum,
                        StateNames = new List<string>()
                    };

                    // State names keep the order in which States yields them; ShowStateEvents logs
                    // them in that order.
                    foreach (IStateDesc stateDesc in stateEventType.States)
                    {
                        Logger.InfoFormat("      stateName='{0}' ", stateDesc.EventStateName);

                        stateEventTypeDescriptor.StateNames.Add(stateDesc.EventStateName);
                    }

                    try
                    {
                        this.StateEvents.Add(stateEventTypeId, stateEventTypeDescriptor);
                    }
                    catch (ArgumentException ex)
                    {
                        Logger.ErrorFormat("State event '{0}' can't be added - {1}", stateEventTypeId, ex.Message);
                    }
                }
            }

            // Ids follow the bindings dictionary's enumeration order, which Dictionary does not
            // guarantee.
            deviceConfig.StateEventTypeIds = stateEventTypeIds.ToArray();
        }

        /// <summary>
        /// Mirrors the state event helper, but the registered descriptor carries only the id.
        /// </summary>
        private void GetPeakEventsFromDeviceType(IDeviceTypeDesc deviceTypeDesc, EntityCategory deviceConfig)
        {
            var peakEventTypes = deviceTypeDesc.PeakEventTypes; // IDictionary<string, IDeviceEventBinding<IPeakEventTypeDesc>>
            int count = peakEventTypes.Count;
            Logger.InfoFormat("  Peak Events count='{0}'", count);

            var peakEventsTypeIds = new List<string>();

            foreach (var item in peakEventTypes.Values)
            {
                IPeakEventTypeDesc peakEventType = item.EventType;
                string peakEventTypeId = peakEventType.EventTypeId;

                string peakEvent = peakEventType.GetType().FullName;

                Logger.InfoFormat("    peakEventTypeId='{0}' peakEventType='{1}'", peakEventTypeId, peakEvent);

                // Added even when the type is already registered, so the device lists every peak
                // event it exposes.
                peakEventsTypeIds.Add(peakEventTypeId);

                // Keeps the descriptor from the first device type that reports this id.
                if (!this.PeakEvents.ContainsKey(peakEventTypeId))
                {
                    var peakEventTypeDescriptor = new PeakEventTypeDescriptor
                    {
                        PeakEventTypeId = peakEventTypeId
                    };

                    try
                    {
                        this.PeakEvents.Add(peakEventTypeId, peakEventTypeDescriptor);
                    }
                    catch (ArgumentException ex)
                    {
                        Logger.ErrorFormat("Peak event '{0}' can't be added - {1}", peakEventTypeId, ex.Message);
                    }
                }
            }

            deviceConfig.PeakEventTypeIds = peakEventsTypeIds.ToArray();
        }

        /// <summary>
        /// Read-only. Before GetConfigurationData it logs zero counts, and before Init it throws
        /// because the collections are still null.
        /// </summary>
        public void ShowConfigurationData()
        {
            ShowDeviceAdapters();
            ShowDevices();
            ShowPeakEvents();
            ShowStateEvents();
        }

        private void ShowDeviceAdapters()
        {
            Logger.InfoFormat("DeviceAdapters (Configuration): count='{0}'", this.DeviceAdapters.Count);

            foreach (var deviceAdapter in this.DeviceAdapters)
            {
                Logger.InfoFormat("  deviceAdapter='{0}'", deviceAdapter);
            }
        }

        private void ShowDevices()
        {
            Logger.InfoFormat("Devices (Configuration): count='{0}'", this.Devices.Count);

            foreach (var device in this.Devices.Values)
            {
                Logger.InfoFormat("  deviceTypeId='{0}' deviceName='{1}' guid='{2}' adapter='{3}'", device.EntityCategoryId, device.DeviceName, device.EntityId, device.DeviceAdapter);

                // Both arrays are always assigned by the helpers, so Length is safe here.
                Logger.InfoFormat("    Peak Events (Device): count='{0}'", device.PeakEventTypeIds.Length);
                foreach (var peakEventTypeId in device.PeakEventTypeIds)
                {
                    Logger.InfoFormat("      peakEventTypeId='{0}", peakEventTypeId);
                }

                Logger.InfoFormat("    State Events (Device): count='{0}'", device.StateEventTypeIds.Length);
                foreach (var stateEventTypeId in device.StateEventTypeIds)
                {
                    Logger.InfoFormat("      stateEventTypeId='{0}", stateEventTypeId);
                }
            }
        }

        private void ShowPeakEvents()
        {
            Logger.InfoFormat("Peak Events (Configuration): count='{0}'", this.PeakEvents.Count);

                foreach (var peakEventTypeDescriptor in this.PeakEvents.Values)
                {
                    string peakEventTypeId = peakEventTypeDescriptor.PeakEventTypeId;

                    Logger.InfoFormat("  peakEventTypeId='{0}' ", peakEventTypeId);
                }
        }

        private void ShowStateEvents()
        {
            Logger.InfoFormat("State Events (Configuration): count='{0}'", this.StateEvents.Count);

            foreach (var stateEventTypeDescriptor in this.StateEvents.Values)
            {
                string stateEventTypeId = stateEventTypeDescriptor.StateChangeEventTypeId;

                Logger.InfoFormat("  stateEventTypeId='{0}' ", stateEventTypeId);

                foreach (string eventStateName in stateEventTypeDescriptor.StateNames)
                {
                    Logger.InfoFormat("    eventStateName='{0}'", eventStateName);
                }
            }
        }

        /// <summary>
        /// Log4Net Logger
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationData));
    }
}
