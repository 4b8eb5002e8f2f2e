namespace Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The connection state of a device as the server reports it.
    /// </summary>
    [DataContract]
    public enum ConnectionStateValue
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Connected,
        [EnumMember] Disconnected,
        [EnumMember] Reconnecting,
        [EnumMember] NotAuthorized,
    }
}
