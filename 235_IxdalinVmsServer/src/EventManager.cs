using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Events.EventObjects;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using log4net;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The central server's event manager: holds the devices and their device types, and receives
    /// every event their sinks raise. Its own device is the configuration's system event device,
    /// on which the system errors, warnings and infos are raised. As the server's event provider it
    /// passes each event on to the modules that registered for them. As the server's device index it
    /// gives the descriptor of each device type it holds; no event settings are compiled into event
    /// actions yet, so it holds none.
    /// </summary>
    public class EventManager : IEventManager, IEventManagerLocal, IEventProvider, IDeviceIndex, IStartAware
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EventManager));

        private static readonly PeakEventTypeDesc SystemErrorEventDesc = new PeakEventTypeDesc("SystemErrorEventId", "SystemErrorEvent");
        private static readonly PeakEventTypeDesc SystemWarningEventDesc = new PeakEventTypeDesc("SystemWarningEventId", "SystemWarningEvent");
        private static readonly PeakEventTypeDesc SystemInfoEventDesc = new PeakEventTypeDesc("SystemInfoEventId", "SystemInfoEvent");

        private readonly ConcurrentDictionary<Guid, IDeviceLocal> devices = new ConcurrentDictionary<Guid, IDeviceLocal>();
        private readonly ConcurrentDictionary<string, DeviceTypeRecord> deviceTypes = new ConcurrentDictionary<string, DeviceTypeRecord>();
        private readonly ConcurrentDictionary<string, IDeviceTypeDesc> deviceTypeDescs = new ConcurrentDictionary<string, IDeviceTypeDesc>();
        private readonly ConcurrentDictionary<EventSignature, ICollection<IEventAction>> eventActions = new ConcurrentDictionary<EventSignature, ICollection<IEventAction>>();
        private SystemEventDevice systemDevice;

        public event Action<IEvent> Event;

        /// <summary>
        /// The current state of each state event type of each device.
        /// </summary>
        public IEnumerable<IEvent> InitialEvents
        {
            get
            {
                return devices.Values.SelectMany(device => device.StateEventSinks.Select(sink => (IEvent)new StateChangedEvent(Guid.NewGuid(), Guid.Empty,
                    sink.EventTypeDescriptor.EventTypeId, sink.EventTypeDescriptor.ObjectRepositoryMemberName, sink.EventTypeDescriptor.ObjectRepositoryMemberName,
                    DateTime.UtcNow, device, sink.State, sink.State))).ToArray();
            }
        }

        public IDictionary<string, DeviceTypeRecord> DeviceTypes
        {
            get { return deviceTypes; }
        }

        public IDictionary<string, IDeviceTypeDesc> DeviceTypeDescs
        {
            get { return deviceTypeDescs; }
        }

        public IDictionary<EventSignature, ICollection<IEventAction>> EventActions
        {
            get { return eventActions; }
        }

        public IDevice GetDevice(Guid deviceId)
        {
            IDeviceLocal device;
            return devices.TryGetValue(deviceId, out device) ? device : null;
        }

        public IEnumerable<IDevice> GetAllDevices()
        {
            return devices.Values.ToArray();
        }

        /// <summary>
        /// Takes a device in: its type becomes known and the events of its sinks come here.
        /// </summary>
        public void AddDevice(IDeviceLocal device)
        {
            if (!devices.TryAdd(device.Id, device))
            {
                return;
            }

            deviceTypes.TryAdd(device.TypeDescriptor.DeviceTypeId, new DeviceTypeRecord(device.TypeDescriptor.DeviceType, "IdSystemCategory", device.TypeDescriptor.DeviceTypeId));
            deviceTypeDescs.TryAdd(device.TypeDescriptor.DeviceTypeId, device.TypeDescriptor);
            foreach (var sink in device.PeakEventSinks.OfType<IPeakEventSink>())
            {
                sink.EventFired += OnPeakEvent;
            }

            foreach (var sink in device.StateEventSinks)
            {
                sink.StateChanged += (stateSink, oldState, newState, detail) => OnStateChanged(device, stateSink, oldState, newState, detail);
            }
        }

        public void SendSystemError(string text)
        {
            SendSystemEvent(SystemErrorEventDesc, text);
        }

        public void SendSystemWarning(string text)
        {
            SendSystemEvent(SystemWarningEventDesc, text);
        }

        public void SendSystemInfo(string text)
        {
            SendSystemEvent(SystemInfoEventDesc, text);
        }

        private void SendSystemEvent(PeakEventTypeDesc eventType, string text)
        {
            var device = systemDevice;
            if (device == null)
            {
                Logger.WarnFormat("{0} before the system event device exists: {1}", eventType.EventTypeId, text);
                return;
            }

            var eventData = new LogContainer(DateTime.UtcNow);
            eventData.SetEventParams(text);
            ((IPeakEventSink)device.PeakEventSinks.First(sink => sink.EventTypeDescriptor == eventType)).FireEvent(device, eventData);
        }

        private void OnPeakEvent(IPeakEventSink sink, IDeviceLocal device, LogContainer eventData)
        {
            Logger.InfoFormat("Event {0} of device '{1}' ({2}): {3} {4}", sink.EventTypeDescriptor.EventTypeId, device.Name, device.Id,
                eventData.Text, string.Join(" ", eventData.AllData.Select(pair => pair.Key + "=" + pair.Value)));
            Event?.Invoke(new Ixdalin.Vms.Shared.Events.EventObjects.Event(Guid.NewGuid(), Guid.Empty, sink.EventTypeDescriptor.EventTypeId, sink.EventTypeDescriptor.ObjectRepositoryMemberName,
                sink.EventTypeDescriptor.ObjectRepositoryMemberName, eventData.EventTimeUtc, device));
        }

        private void OnStateChanged(IDeviceLocal device, IStateEventSink sink, object oldState, object newState, string detail)
        {
            Logger.InfoFormat("Event {0} of device '{1}' ({2}): {3} -> {4} {5}", sink.EventTypeDescriptor.EventTypeId, device.Name, device.Id,
                oldState, newState, detail);
            Event?.Invoke(new StateChangedEvent(Guid.NewGuid(), Guid.Empty, sink.EventTypeDescriptor.EventTypeId, sink.EventTypeDescriptor.ObjectRepositoryMemberName,
                sink.EventTypeDescriptor.ObjectRepositoryMemberName, DateTime.UtcNow, device, oldState, newState));
        }

        #region IStartAware

        /// <summary>
        /// Creates the system event device of the configuration.
        /// </summary>
        public void InitializeModule()
        {
            var dataObject = ObjectRepositoryAccess.Current[typeof(SystemEventDeviceDataObject)].Cast<SystemEventDeviceDataObject>().FirstOrDefault();
            if (dataObject == null)
            {
                Logger.Error("The configuration holds no system event device");
                return;
            }

            systemDevice = new SystemEventDevice(dataObject.Id, dataObject.DisplayName, this);
            AddDevice(systemDevice);
        }

        public void StartModule(StartContext context)
        {
        }

        public void StopModule(StartContext context)
        {
        }

        public void ShutdownModule()
        {
        }

        #endregion

        /// <summary>
        /// The device of the system events; the event manager is its adapter.
        /// </summary>
        private sealed class SystemEventDevice : IDeviceLocal
        {
            private static readonly DeviceTypeDesc TypeDesc = new DeviceTypeDesc("IdSystemEventDevice", typeof(SystemEventDeviceDataObject),
                new IPeakEventTypeDesc[] { SystemErrorEventDesc, SystemWarningEventDesc, SystemInfoEventDesc }, new IStateEventTypeDesc[0]);

            private readonly IPeakEventSink[] peakEventSinks;

            public SystemEventDevice(Guid id, string name, EventManager eventManager)
            {
                Id = id;
                Name = name;
                DeviceAdapter = new SystemEventAdapter();
                peakEventSinks = new[] { SystemErrorEventDesc.CreateInstance(this), SystemWarningEventDesc.CreateInstance(this), SystemInfoEventDesc.CreateInstance(this) };
            }

            public Guid Id { get; }

            public string Name { get; }

            public string QualifiedTypeName
            {
                get { return typeof(SystemEventDeviceDataObject).FullName; }
            }

            public IDeviceTypeDesc TypeDescriptor
            {
                get { return TypeDesc; }
            }

            public IDeviceAdapter DeviceAdapter { get; }

            public IEnumerable<IEventSink<IPeakEventTypeDesc>> PeakEventSinks
            {
                get { return peakEventSinks; }
            }

            public IEnumerable<IStateEventSink> StateEventSinks
            {
                get { return new IStateEventSink[0]; }
            }

            private sealed class SystemEventAdapter : IDeviceAdapter
            {
                public IEnumerable<IDeviceTypeDesc> DeviceTypes
                {
                    get { return new IDeviceTypeDesc[] { TypeDesc }; }
                }
            }
        }
    }
}
