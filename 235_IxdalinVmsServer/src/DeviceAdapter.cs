using System;
using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using log4net;
using ObjectRepository;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// A device plug-in of the central server, created by the device adapter host: Initialize creates the
    /// devices of the configuration (CreateDevices), Start starts the adapter, Stop stops the devices and
    /// Shutdown shuts them down.
    /// </summary>
    public abstract class DeviceAdapter : IDeviceAdapter
    {
        private readonly List<Device> devices = new List<Device>();
        private EventManager eventManager;

        protected ILog logger;

        /// <summary>The configuration the devices are created from.</summary>
        protected IObjectBroker broker;

        protected DeviceAdapter()
        {
            logger = LogManager.GetLogger(GetType());
        }

        public abstract IEnumerable<IDeviceTypeDesc> DeviceTypes { get; }

        public abstract void CreateDevices();

        internal void Attach(IObjectBroker configuration, EventManager manager)
        {
            broker = configuration;
            eventManager = manager;
        }

        public virtual void Initialize()
        {
            CreateDevices();
        }

        public virtual void Start()
        {
        }

        public void Stop()
        {
            StopImpl();
        }

        protected virtual void StopImpl()
        {
            foreach (Device device in Devices)
            {
                device.Stop();
            }
        }

        public virtual void Shutdown()
        {
            foreach (Device device in Devices)
            {
                device.Shutdown();
            }
        }

        /// <summary>Creates a device of type T and initializes it with its id, name and arguments.</summary>
        public T CreateDevice<T>(Guid id, string name = null, IDictionary<string, object> args = null) where T : Device, new()
        {
            var device = new T();
            device.Initialize(id, name, this, args ?? new Dictionary<string, object>());
            return device;
        }

        internal void Register(Device device)
        {
            lock (devices)
            {
                devices.Add(device);
            }

            eventManager?.AddDevice(device);
        }

        private Device[] Devices
        {
            get
            {
                lock (devices)
                {
                    return devices.ToArray();
                }
            }
        }
    }
}
