namespace Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The state of an intrusion panel area as the server reports it (state Main_IntrusionPanel_Area_State).
    /// </summary>
    [DataContract]
    public enum AreaStateValue
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Disarmed,
        [EnumMember] Armed,
    }

    /// <summary>
    /// The state of an intrusion panel door (state Main_IntrusionPanel_Door_State).
    /// </summary>
    [DataContract]
    public enum IntrusionPanelDoorStateValue
    {
        [EnumMember] Locked = 0,
        [EnumMember] LockedAndSecured,
        [EnumMember] UnlockedAndUnsecured,
        [EnumMember] LockedAndUnsecured,
    }

    /// <summary>
    /// An alarm state of an intrusion panel point.
    /// </summary>
    [DataContract]
    public enum IntrusionPanelAlarmStateValue
    {
    }
}
