using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors
{
    /// <summary>
    /// A device type of a device adapter: its id, its device class and the peak and state event
    /// types its devices raise, keyed by event type id.
    /// </summary>
    public interface IDeviceTypeDesc
    {
        string DeviceTypeId { get; }

        Type DeviceType { get; }

        IDictionary<string, IDeviceEventBinding<IPeakEventTypeDesc>> PeakEventTypes { get; }

        IDictionary<string, IDeviceEventBinding<IStateEventTypeDesc>> StateEventTypes { get; }
    }

    /// <summary>
    /// Binds an event type to a device type.
    /// </summary>
    public interface IDeviceEventBinding<out TEventTypeDesc> where TEventTypeDesc : IEventTypeDesc
    {
        TEventTypeDesc EventType { get; }
    }

    public static class DeviceTypeDescExtender
    {
        /// <summary>
        /// All event types of the device type: the peak event types, then the state event types.
        /// </summary>
        public static IEnumerable<IEventTypeDesc> EventTypes(this IDeviceTypeDesc deviceTypeDesc)
        {
            return deviceTypeDesc.PeakEventTypes.Values.Select(binding => (IEventTypeDesc)binding.EventType)
                .Concat(deviceTypeDesc.StateEventTypes.Values.Select(binding => (IEventTypeDesc)binding.EventType));
        }
    }
}
