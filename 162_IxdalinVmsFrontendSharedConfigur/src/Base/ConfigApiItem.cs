using System;
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Base;
using ObjectRepository;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base
{
    /// <summary>
    /// An item of the configuration API: the wrapper of one data object of the opened configuration.
    /// </summary>
    internal abstract class ConfigApiItem : IConfigApiItem
    {
        private readonly ObjectRepository.DataObject dataObject;

        protected ConfigApiItem(ObjectRepository.DataObject dataObject)
        {
            this.dataObject = dataObject;
        }

        protected internal T DataObject<T>() where T : ObjectRepository.DataObject
        {
            return (T)dataObject;
        }
    }

    /// <summary>
    /// The base of the management classes of a configuration context: they work on the context's registry.
    /// </summary>
    internal abstract class BaseManagement
    {
        protected BaseManagement(Registry registry)
        {
            ManagementRegistry = registry;
        }

        protected Registry ManagementRegistry { get; }

        /// <summary>
        /// What one opened configuration holds: its broker and the wrappers made for its data objects.
        /// </summary>
        internal class Registry
        {
            internal Registry(ObjectBroker broker)
            {
                Broker = broker;
                ContextRegistry = new ContextRegistry();
            }

            internal ObjectBroker Broker { get; }

            internal ContextRegistry ContextRegistry { get; }
        }
    }

    /// <summary>
    /// One wrapper per data object: the first one made for a data object is handed out on every later call.
    /// </summary>
    internal class ContextRegistry
    {
        private readonly Dictionary<ObjectRepository.DataObject, ConfigApiItem> items = new Dictionary<ObjectRepository.DataObject, ConfigApiItem>();

        internal T RegisterIfNotExistent<T>(ObjectRepository.DataObject dataObject, Func<ObjectRepository.DataObject, T> create) where T : ConfigApiItem
        {
            ConfigApiItem item;
            if (!items.TryGetValue(dataObject, out item))
            {
                item = create(dataObject);
                items.Add(dataObject, item);
            }

            return (T)item;
        }
    }
}
