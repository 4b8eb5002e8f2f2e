using System.Collections.Generic;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces
{
    /// <summary>
    /// A device as the central server holds it: created by a device adapter from its device type,
    /// raising its events through one sink per event type of that type.
    /// </summary>
    public interface IDeviceLocal : IDevice
    {
        IDeviceTypeDesc TypeDescriptor { get; }

        IDeviceAdapter DeviceAdapter { get; }

        IEnumerable<IEventSink<IPeakEventTypeDesc>> PeakEventSinks { get; }

        IEnumerable<IStateEventSink> StateEventSinks { get; }
    }

    /// <summary>
    /// A device plug-in of the central server: it creates and runs the devices of its device types.
    /// </summary>
    public interface IDeviceAdapter
    {
        IEnumerable<IDeviceTypeDesc> DeviceTypes { get; }
    }
}
