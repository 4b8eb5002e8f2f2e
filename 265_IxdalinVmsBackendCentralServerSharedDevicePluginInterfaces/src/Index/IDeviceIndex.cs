using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Server.DataStorage.DataObjects;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index
{
    /// <summary>
    /// The central server's index of its configured devices: the device types by id, and the
    /// actions the event settings attach to each event (event type, state and device), and the configured scripts.
    /// </summary>
    public interface IDeviceIndex
    {
        IDictionary<string, IDeviceTypeDesc> DeviceTypeDescs { get; }

        IDictionary<EventSignature, ICollection<IEventAction>> EventActions { get; }

        /// <summary>The scripts of the configuration.</summary>
        IEnumerable<IScriptData> Scripts { get; }
    }
}
