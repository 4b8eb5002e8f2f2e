/*
 * Describes the event types a device plug-in offers and builds per-device sinks for them. A peak
 * event type makes sinks that forward each Fire straight to EventFired. A state event type makes
 * sinks that hold the current value of an enum and report only real transitions. DeviceTypeDesc
 * groups both kinds for one device class, keyed by event type id, with each descriptor wrapped in
 * a DeviceEventBinding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Imp.Descriptors
{
    /// <summary>
    /// A peak event type; each device gets its own sink of it through CreateInstance.
    /// </summary>
    public class PeakEventTypeDesc : IPeakEventTypeDesc
    {
        public PeakEventTypeDesc(string eventTypeId, string objectRepositoryMemberName)
        {
            EventTypeId = eventTypeId;
            ObjectRepositoryMemberName = objectRepositoryMemberName;
        }

        public string EventTypeId { get; }

        public string ObjectRepositoryMemberName { get; }

        /// <summary>
        /// The device argument is not used; every call returns a new sink with its own subscriber
        /// list.
        /// </summary>
        public IPeakEventSink CreateInstance(IDeviceLocal device)
        {
            return new PeakEventSink(this);
        }

        private sealed class PeakEventSink : IPeakEventSink
        {
            public PeakEventSink(IPeakEventTypeDesc eventTypeDescriptor)
            {
                EventTypeDescriptor = eventTypeDescriptor;
            }

            public IPeakEventTypeDesc EventTypeDescriptor { get; }

            public event PeakEventHandler EventFired;

            public void Fire(IDeviceLocal device, LogContainer eventData)
            {
                // Handlers run synchronously on the firing thread; with no subscribers the event
                // is dropped.
                EventFired?.Invoke(this, device, eventData);
            }
        }
    }

    /// <summary>
    /// A state event type of the state enum TState; a device's sink starts in the enum's default
    /// value.
    /// </summary>
    public class StateEventTypeDesc<TState> : IStateEventTypeDesc
    {
        public StateEventTypeDesc(string eventTypeId, string objectRepositoryMemberName)
        {
            EventTypeId = eventTypeId;
            ObjectRepositoryMemberName = objectRepositoryMemberName;
        }

        public string EventTypeId { get; }

        public string ObjectRepositoryMemberName { get; }

        public Type StateEnum
        {
            get { return typeof(TState); }
        }

        public IEnumerable<IStateDesc> States
        {
            // Lists every value of TState in the order Enum.GetValues returns them, each named by
            // its ToString. TState carries no constraint, so a non-enum type only throws when
            // States is read.
            get { return Enum.GetValues(typeof(TState)).Cast<object>().Select(value => (IStateDesc)new StateDesc(value)); }
        }

        public IStateEventSink<TState> CreateInstance(IDeviceLocal device)
        {
            return new StateEventSink(this);
        }

        private sealed class StateDesc : IStateDesc
        {
            public StateDesc(object value)
            {
                Value = value;
            }

            public object Value { get; }

            public string EventStateName
            {
                get { return Value.ToString(); }
            }
        }

        /// <summary>
        /// Raises StateChanged only when the state really changes.
        /// </summary>
        private sealed class StateEventSink : IStateEventSink<TState>
        {
            /// <summary>
            /// Guards the compare-and-set of currentState, so two concurrent setters cannot both
            /// see the same old state and both report a change.
            /// </summary>
            private readonly object syncRoot = new object();
            /// <summary>
            /// Starts at default(TState), the enum's zero value, so setting that value first raises
            /// nothing.
            /// </summary>
            private TState currentState;

            public StateEventSink(IStateEventTypeDesc eventTypeDescriptor)
            {
                EventTypeDescriptor = eventTypeDescriptor;
            }

            public IStateEventTypeDesc EventTypeDescriptor { get; }

            public event StateChangedHandler StateChanged;

            public object State
            {
                get { return CurrentState; }
            }

            public TState CurrentState
            {
                get { return currentState; }
                set { SetState(value, null); }
            }

            public void SetState(TState newState, string detail)
            {
                TState oldState;
                lock (syncRoot)
                {
                    oldState = currentState;
                    // Example: from the default 0, setting 0 returns without an event; setting 2
                    // stores it and reports old 0 and new 2.
                    if (EqualityComparer<TState>.Default.Equals(oldState, newState))
                    {
                        return;
                    }

                    currentState = newState;
                }

                // Raised outside the lock, so handlers can read or set the state again without
                // blocking. The detail text is passed through unchanged, and the CurrentState
                // setter passes null.
                StateChanged?.Invoke(this, oldState, newState, detail);
            }
        }
    }

    /// <summary>
    /// A device type with the peak and state event types its devices raise.
    /// </summary>
    public class DeviceTypeDesc : IDeviceTypeDesc
    {
        public DeviceTypeDesc(string deviceTypeId, Type deviceType, IPeakEventTypeDesc[] peakEventTypes, IStateEventTypeDesc[] stateEventTypes)
        {
            DeviceTypeId = deviceTypeId;
            DeviceType = deviceType;
            // ToDictionary throws for a null array, a null EventTypeId, or two event types sharing
            // one id.
            PeakEventTypes = peakEventTypes.ToDictionary(desc => desc.EventTypeId, desc => (IDeviceEventBinding<IPeakEventTypeDesc>)new DeviceEventBinding<IPeakEventTypeDesc>(desc));
            StateEventTypes = stateEventTypes.ToDictionary(desc => desc.EventTypeId, desc => (IDeviceEventBinding<IStateEventTypeDesc>)new DeviceEventBinding<IStateEventTypeDesc>(desc));
        }

        /// <summary>
        /// A device type whose id is the one the device class's DeviceCategory attribute names.
        /// </summary>
        public DeviceTypeDesc(Type deviceType, IPeakEventTypeDesc[] peakEventTypes, IStateEventTypeDesc[] stateEventTypes)
            : this(((Ixdalin.Vms.Core.DeviceCategory)Attribute.GetCustomAttribute(deviceType, typeof(Ixdalin.Vms.Core.DeviceCategory)))?.DeviceId ?? deviceType.FullName,
                deviceType, peakEventTypes, stateEventTypes)
        {
        }

        public string DeviceTypeId { get; }

        public Type DeviceType { get; }

        public IDictionary<string, IDeviceEventBinding<IPeakEventTypeDesc>> PeakEventTypes { get; }

        public IDictionary<string, IDeviceEventBinding<IStateEventTypeDesc>> StateEventTypes { get; }
    }

    /// <summary>
    /// Wraps one event type descriptor for the lookup tables of a device type; it holds nothing but
    /// the descriptor.
    /// </summary>
    public class DeviceEventBinding<TEventTypeDesc> : IDeviceEventBinding<TEventTypeDesc> where TEventTypeDesc : IEventTypeDesc
    {
        public DeviceEventBinding(TEventTypeDesc eventType)
        {
            EventType = eventType;
        }

        public TEventTypeDesc EventType { get; }
    }
}
