using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using log4net;
using ObjectRepository;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The central server's device plug-in host: creates the device adapters the wiring names (type names,
    /// separated by ';'), lets each create the devices of the configuration, whose events go to the event
    /// manager, and starts, stops and shuts them down with the server.
    /// </summary>
    public class DeviceAdapterHost : IStartAware
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DeviceAdapterHost));

        private readonly IObjectBroker broker;
        private readonly EventManager eventManager;
        private readonly string[] adapterTypes;
        private readonly List<DeviceAdapter> adapters = new List<DeviceAdapter>();

        public DeviceAdapterHost(IObjectBroker broker, EventManager eventManager, string deviceAdapters)
        {
            this.broker = broker;
            this.eventManager = eventManager;
            adapterTypes = (deviceAdapters ?? string.Empty).Split(';').Select(name => name.Trim()).Where(name => name.Length > 0).ToArray();
        }

        public void InitializeModule()
        {
            foreach (string typeName in adapterTypes)
            {
                var adapter = (DeviceAdapter)Activator.CreateInstance(Type.GetType(typeName, true));
                adapter.Attach(broker, eventManager);
                Logger.InfoFormat("Initializing device adapter {0}", typeName);
                adapter.Initialize();
                adapters.Add(adapter);
            }
        }

        public void StartModule(StartContext context)
        {
            adapters.ForEach(adapter => adapter.Start());
        }

        public void StopModule(StartContext context)
        {
            adapters.ForEach(adapter => adapter.Stop());
        }

        public void ShutdownModule()
        {
            adapters.ForEach(adapter => adapter.Shutdown());
            adapters.Clear();
        }
    }
}
