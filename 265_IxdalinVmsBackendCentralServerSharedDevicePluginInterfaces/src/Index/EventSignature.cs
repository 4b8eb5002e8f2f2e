using System;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index
{
    /// <summary>
    /// One configurable event: an event type of a device, and for a state event the state (its
    /// name; null for a peak event). Two signatures are equal when event type id, state and device
    /// id are.
    /// </summary>
    public sealed class EventSignature : IEquatable<EventSignature>
    {
        public EventSignature(IDeviceEventBinding<IEventTypeDesc> eventBinding, string eventState, IDevice device)
        {
            Event = eventBinding;
            EventState = eventState;
            Device = device;
        }

        public IDeviceEventBinding<IEventTypeDesc> Event { get; }

        public string EventState { get; }

        public IDevice Device { get; }

        public bool Equals(EventSignature other)
        {
            return other != null
                   && Event.EventType.EventTypeId == other.Event.EventType.EventTypeId
                   && EventState == other.EventState
                   && Device.Id == other.Device.Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EventSignature);
        }

        public override int GetHashCode()
        {
            return (Event.EventType.EventTypeId ?? string.Empty).GetHashCode() ^ (EventState ?? string.Empty).GetHashCode() ^ Device.Id.GetHashCode();
        }
    }
}
