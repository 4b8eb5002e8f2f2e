namespace Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How an intrusion panel area is to be switched.
    /// </summary>
    [DataContract]
    public enum TypeOfArming
    {
        [EnumMember] ArmSingleArea,
        [EnumMember] ForceArmSingleArea,
        [EnumMember] Disarm,
    }

    /// <summary>
    /// A command to an intrusion panel door.
    /// </summary>
    [DataContract]
    public enum DoorCommand
    {
        [EnumMember] Lock,
        [EnumMember] Unlock,
        [EnumMember] Secure,
        [EnumMember] Unsecure,
        [EnumMember] Cycle,
    }

    /// <summary>
    /// Whether an intrusion panel point is to be bypassed or no longer bypassed.
    /// </summary>
    [DataContract]
    public enum BypassMode
    {
        [EnumMember] Bypass,
        [EnumMember] Unbypass,
    }
}
