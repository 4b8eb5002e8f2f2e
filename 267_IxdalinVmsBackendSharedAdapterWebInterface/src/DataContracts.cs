/*
 * WCF data contracts for the device adapter web interface: device and proxy descriptions,
 * long-polling settings, and the state and signal events a poll returns. StateEvent is the
 * polymorphic base, and its KnownType lets a ConnectionStateEvent travel where a StateEvent is
 * declared. Enums are sent by member name.
 */
using System;
using System.Runtime.Serialization;

namespace Ixdalin.Vms.Backend.Shared.AdapterWebInterface
{
    public enum DeviceType
    {
        [EnumMember] DVR,
        [EnumMember] LprCamera
    }

    public enum CreateDeviceProxyResult
    {
        /// <summary>
        /// Member names are what goes on the wire, so renaming one breaks existing clients.
        /// </summary>
        [EnumMember] Successfull,
        [EnumMember] NotSuccessfull,
        [EnumMember] NotAuthorized
    }

    public enum ConnectionStateValue
    {
        [EnumMember] Unknown,
        [EnumMember] Connected,
        [EnumMember] Disconnected,
        [EnumMember] InvalidCredentials
    }

    public enum StateEventType
    {
        [EnumMember] ConnectionStateEvent
    }

    public enum SignalEventType
    {
        [EnumMember] LprLicensePlateDetected,
        [EnumMember] LprLicensePlateIdentified
    }

    /// <summary>The device behind a proxy.</summary>
    [DataContract]
    public class DeviceInfo
    {
        [DataMember] public int DeviceId { get; set; }
        [DataMember] public DeviceType DeviceType { get; set; }
        [DataMember] public string DisplayName { get; set; }
        [DataMember] public string UniqueDeviceName { get; set; }
    }

    /// <summary>What CreateDeviceProxy answers: the token that addresses the proxy and whether it connected.</summary>
    [DataContract]
    public class DeviceProxyInfo
    {
        [DataMember] public Guid ProxyToken { get; set; }
        [DataMember] public string DeviceNamespace { get; set; }
        [DataMember] public DeviceInfo Device { get; set; }
        [DataMember] public CreateDeviceProxyResult Result { get; set; }
    }

    /// <summary>Long polling settings: wait at least MinWaitTimeInMs (0: answer at once), at most MaxWaitTimeInMs;
    /// answer early once EventLimitToReturn events are buffered (0: no limit).</summary>
    [DataContract]
    public class EventPollingParams
    {
        [DataMember] public int MinWaitTimeInMs { get; set; }
        [DataMember] public int MaxWaitTimeInMs { get; set; }
        [DataMember] public int EventLimitToReturn { get; set; }
        [DataMember] public int MaxEventsToBufferPerDevice { get; set; }
    }

    [DataContract]
    public class DeviceEventFilter
    {
    }

    /// <summary>
    /// Without KnownType, DataContractSerializer rejects a ConnectionStateEvent in a StateEvent
    /// slot; any further subclass needs its own KnownType here.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ConnectionStateEvent))]
    public class StateEvent
    {
        /// <summary>
        /// StateEventType has a single value, matching the single known subclass.
        /// </summary>
        [DataMember] public StateEventType StateEventType { get; set; }
        [DataMember] public DateTime TimeStampUtc { get; set; }
    }

    [DataContract]
    public class ConnectionStateEvent : StateEvent
    {
        [DataMember] public ConnectionStateValue State { get; set; }
    }

    [DataContract]
    public class SignalEvent
    {
        [DataMember] public SignalEventType SignalEventType { get; set; }
        [DataMember] public string MiscParam { get; set; }
        [DataMember] public DateTime TimeStampUtc { get; set; }
    }

    [DataContract]
    public class DeviceStateEvents
    {
        [DataMember] public int DeviceId { get; set; }
        [DataMember] public StateEvent[] StateEvents { get; set; }
    }

    [DataContract]
    public class DeviceEvents
    {
        [DataMember] public int DeviceId { get; set; }
        [DataMember] public SignalEvent[] SignalEvents { get; set; }
        [DataMember] public StateEvent[] StateEvents { get; set; }
        /// <summary>
        /// These arrays name event types, not individual events, so they carry no count and no
        /// timestamps.
        /// </summary>
        [DataMember] public SignalEventType[] DroppedSignalEventTypes { get; set; }
        [DataMember] public StateEventType[] DroppedStateEventTypes { get; set; }
    }

    [DataContract]
    public class SetStateReturn
    {
    }

    /// <summary>
    /// Shares its name with the plug-in DeviceTypeDesc class but lives in this namespace and
    /// carries only enums and a namespace string.
    /// </summary>
    [DataContract]
    public class DeviceTypeDesc
    {
        [DataMember] public DeviceType DeviceType { get; set; }
        [DataMember] public string DeviceNamespace { get; set; }
        [DataMember] public SignalEventType[] SignalEventTypes { get; set; }
        [DataMember] public StateEventType[] StateEventTypes { get; set; }
    }

    [DataContract]
    public class DeviceCapability
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Value { get; set; }
    }

    /// <summary>Fault detail for an argument the adapter rejects.</summary>
    [DataContract]
    public class InvalidArgumentFault
    {
        /// <summary>
        /// DataContractSerializer does not call this constructor when deserializing, so a received
        /// fault is filled only through the DataMember setters.
        /// </summary>
        public InvalidArgumentFault(string parameterName, string message)
        {
            ParameterName = parameterName;
            Message = message;
        }

        [DataMember] public string ParameterName { get; set; }
        [DataMember] public string Message { get; set; }
    }
}
