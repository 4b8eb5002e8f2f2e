using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventSimulatorService.Configuration
{
    /// <summary>
    /// Interface for access of configuration data
    /// </summary>
    public interface IConfigurationData
    {
        /// <summary>
        /// Gets the device adapters.
        /// </summary>
        HashSet<string> DeviceAdapters { get; }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        IDictionary<Guid, EntityCategory> Devices { get; }

        /// <summary>
        /// Peak event type descriptors keyed by event type id, shared by all devices that support
        /// them.
        /// </summary>
        IDictionary<string, PeakEventTypeDescriptor> PeakEvents { get; }

        /// <summary>
        /// State change event type descriptors keyed by event type id, each with its state names.
        /// </summary>
        IDictionary<string, StateChangeEventTypeDescriptor> StateEvents { get; }


        /// <summary>
        /// Inits with the specified manager.
        /// </summary>
        /// <param name="manager">The manager.</param>
        void Init(IEventManager manager);

        /// <summary>
        /// Reads all devices from the manager and fills the collections; Init must have been called
        /// first.
        /// </summary>
        void GetConfigurationData();

        /// <summary>
        /// Writes the collected configuration to the log.
        /// </summary>
        void ShowConfigurationData();
    }
}
