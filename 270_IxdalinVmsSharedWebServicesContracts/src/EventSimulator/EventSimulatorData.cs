namespace Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Paging position of a device listing: Next is the index of the first device of the next
    /// chunk (0 once the listing is finished), DeviceCount the number of devices in all.
    /// </summary>
    [DataContract]
    public class DeviceOperationToken
    {
        [DataMember]
        public int Next { get; set; }

        [DataMember]
        public int ChunkSize { get; set; }

        [DataMember]
        public int DeviceCount { get; set; }
    }

    [DataContract]
    public class DevicesResult
    {
        [DataMember]
        public EntityCategory[] Devices { get; set; }

        [DataMember]
        public DeviceOperationToken OperationToken { get; set; }

        [DataMember]
        public bool IsOperationFinished { get; set; }
    }

    /// <summary>
    /// One device: its id, its device type id (EntityCategoryId), name, adapter type name and the
    /// ids of the peak and state event types it supports.
    /// </summary>
    [DataContract]
    public class EntityCategory
    {
        [DataMember]
        public Guid EntityId { get; set; }

        [DataMember]
        public string EntityCategoryId { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public string DeviceAdapter { get; set; }

        [DataMember]
        public string[] PeakEventTypeIds { get; set; }

        [DataMember]
        public string[] StateEventTypeIds { get; set; }
    }

    [DataContract]
    public class PeakEventTypeDescriptor
    {
        [DataMember]
        public string PeakEventTypeId { get; set; }
    }

    /// <summary>
    /// A state event type with the name of its state enum and the names of its states.
    /// </summary>
    [DataContract]
    public class StateChangeEventTypeDescriptor
    {
        [DataMember]
        public string StateChangeEventTypeId { get; set; }

        [DataMember]
        public string StateEnumTypeName { get; set; }

        [DataMember]
        public List<string> StateNames { get; set; }
    }

    [DataContract]
    public enum EventKind
    {
        [EnumMember] PeakEvent = 0,
        [EnumMember] StateChangeEvent,
    }

    /// <summary>
    /// A simulated event for the device EntityId; the kind follows from the concrete type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PeakEvent))]
    [KnownType(typeof(StateChangeEvent))]
    public abstract class Event
    {
        [DataMember]
        public Guid EntityId { get; set; }

        [DataMember]
        public string EventTypeId { get; set; }

        public abstract EventKind EventKind { get; }
    }

    /// <summary>
    /// A peak event; AdditionalData holds attribute name/value pairs for the event's additional data.
    /// </summary>
    [DataContract]
    public class PeakEvent : Event
    {
        public override EventKind EventKind
        {
            get { return EventKind.PeakEvent; }
        }

        [DataMember]
        public Dictionary<string, string> AdditionalData { get; set; }
    }

    /// <summary>
    /// A state change; NewStateValue is the name (or number) of the new state of the state enum.
    /// </summary>
    [DataContract]
    public class StateChangeEvent : Event
    {
        public override EventKind EventKind
        {
            get { return EventKind.StateChangeEvent; }
        }

        [DataMember]
        public string NewStateValue { get; set; }
    }

    [DataContract]
    public enum EventSimulatorFaultType
    {
        [EnumMember] InvalidOperationToken = 0,
        [EnumMember] ExceededChunkSize,
        [EnumMember] ExceptionFromEventManager,
    }

    [DataContract]
    public class EventSimulatorFault
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public EventSimulatorFaultType FaultType { get; set; }
    }
}
