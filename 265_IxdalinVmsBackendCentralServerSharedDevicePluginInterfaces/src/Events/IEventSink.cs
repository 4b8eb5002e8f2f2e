using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events
{
    /// <summary>
    /// Where a device raises the events of one event type.
    /// </summary>
    public interface IEventSink<out TEventTypeDesc> where TEventTypeDesc : IEventTypeDesc
    {
        TEventTypeDesc EventTypeDescriptor { get; }
    }

    public delegate void PeakEventHandler(IPeakEventSink sink, IDeviceLocal device, LogContainer eventData);

    /// <summary>
    /// The sink of a peak event type; each Fire raises EventFired.
    /// </summary>
    public interface IPeakEventSink : IEventSink<IPeakEventTypeDesc>
    {
        event PeakEventHandler EventFired;

        void Fire(IDeviceLocal device, LogContainer eventData);
    }

    public delegate void StateChangedHandler(IStateEventSink sink, object oldState, object newState, string detail);

    /// <summary>
    /// The sink of a state event type: it holds the device's current state of that type.
    /// </summary>
    public interface IStateEventSink : IEventSink<IStateEventTypeDesc>
    {
        object State { get; }

        event StateChangedHandler StateChanged;
    }

    /// <summary>
    /// A state sink with the state enum TState: setting a different state raises StateChanged.
    /// </summary>
    public interface IStateEventSink<TState> : IStateEventSink
    {
        TState CurrentState { get; set; }

        void SetState(TState newState, string detail);
    }
}
