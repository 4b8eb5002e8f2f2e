namespace Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Kinds of signal (peak) events a device reports.
    /// </summary>
    [DataContract]
    public enum SignalEventType
    {
        [EnumMember] Unknown = 0,
    }

    /// <summary>
    /// Kinds of state events a device reports; the names are also the state names clients compare.
    /// </summary>
    [DataContract]
    public enum StateEventType
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Digital,
        [EnumMember] Connection,
        [EnumMember] RECORDING_MODE,
        [EnumMember] Main_IntrusionPanel_Area_State,
        [EnumMember] Main_IntrusionPanel_Door_State,
    }

    /// <summary>
    /// A device state with its kind; StateValue holds one of the known state value classes.
    /// </summary>
    [DataContract]
    [KnownType(typeof(OnOffState))]
    public class TypedState
    {
        [DataMember]
        public StateEventType StateType { get; set; }

        [DataMember]
        public object StateValue { get; set; }
    }

    [DataContract]
    public enum OnOffStateValue
    {
        [EnumMember] Off = 0,
        [EnumMember] On,
        [EnumMember] Unknown,
        [EnumMember] NotAuthorized,
    }

    /// <summary>
    /// Value of a digital (on/off) state such as a relay or virtual input.
    /// </summary>
    [DataContract]
    public class OnOffState
    {
        [DataMember]
        public OnOffStateValue Value { get; set; }
    }

    /// <summary>
    /// Base of the events the events-and-states service hands to clients.
    /// </summary>
    [DataContract]
    public abstract class EventBase
    {
    }
}
