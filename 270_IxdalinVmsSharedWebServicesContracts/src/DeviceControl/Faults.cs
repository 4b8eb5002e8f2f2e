namespace Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl
{
    using System.Runtime.Serialization;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    [DataContract]
    public enum DeviceControlFaultType
    {
        [EnumMember] General = 0,
        [EnumMember] ExportFailed,
    }

    /// <summary>
    /// A device control operation failed.
    /// </summary>
    [DataContract]
    public class DeviceControlFault
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public DeviceControlFaultType FaultType { get; set; }
    }

    /// <summary>
    /// An entity does not exist or the caller may not use it.
    /// </summary>
    [DataContract]
    public class EntityAccessFault
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public AuthorizationContext AuthContext { get; set; }
    }
}
