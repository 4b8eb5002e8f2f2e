using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors;
using log4net;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// A device of a device adapter: created by the adapter's CreateDevice, it holds one sink per event type of
    /// its device type (the sink fields of the device class) and is registered with the event manager when
    /// Initialize gives it its id.
    /// </summary>
    public abstract class Device : IDeviceLocal
    {
        protected static readonly EventTypeProvider eventTypeProvider = new EventTypeProvider();

        protected readonly ILog logger;

        protected Device(DeviceTypeDesc deviceTypeDesc)
        {
            TypeDescriptor = deviceTypeDesc;
            logger = LogManager.GetLogger(GetType());
        }

        /// <summary>The event types of the server's standard devices.</summary>
        public static EventTypeProvider EventTypeProvider
        {
            get { return eventTypeProvider; }
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>The device class as the configuration's trigger events name it ("Namespace.Class, Assembly").</summary>
        public string QualifiedTypeName
        {
            get { return GetType().FullName + ", " + GetType().Assembly.GetName().Name; }
        }

        public IDeviceTypeDesc TypeDescriptor { get; }

        public IDeviceAdapter DeviceAdapter { get; private set; }

        public IEnumerable<IEventSink<IPeakEventTypeDesc>> PeakEventSinks
        {
            get { return Sinks<IEventSink<IPeakEventTypeDesc>>(); }
        }

        public IEnumerable<IStateEventSink> StateEventSinks
        {
            get { return Sinks<IStateEventSink>(); }
        }

        public virtual void Initialize(Guid deviceId, string deviceName, IDeviceAdapter adapter, IDictionary<string, object> args)
        {
            Id = deviceId;
            Name = deviceName;
            DeviceAdapter = adapter;
            (adapter as DeviceAdapter)?.Register(this);
        }

        public virtual void Stop()
        {
        }

        public virtual void Shutdown()
        {
        }

        private IEnumerable<T> Sinks<T>() where T : class
        {
            var sinks = new List<T>();
            for (Type type = GetType(); type != typeof(Device); type = type.BaseType)
            {
                sinks.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(field => typeof(T).IsAssignableFrom(field.FieldType)).Select(field => field.GetValue(this) as T).Where(sink => sink != null));
            }

            return sinks;
        }
    }
}
