namespace Ixdalin.Vms.Shared.WebServices.Contracts.ConfigActivationService
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// The configuration states of the configuration's network devices, as the device monitor (096) shows them.
    /// </summary>
    [ServiceContract]
    public interface IConfigActivationService
    {
        /// <summary>
        /// The states of the devices at the given addresses ("ip:port" or "ip"); null or empty asks for every
        /// network device of the configuration. Keyed by the device's address.
        /// </summary>
        [OperationContract]
        Dictionary<string, DeviceRecord> GetDeviceStates(string[] networkAddresses);
    }

    [DataContract]
    public enum ConfigurationStates
    {
        [EnumMember] Unknown,
        [EnumMember] Configured,
        [EnumMember] UnConfigured,
        [EnumMember] Unreachable,
        [EnumMember] NoUpdate
    }

    [DataContract]
    public class DeviceRecord
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public ConfigurationStates ConfigurationState { get; set; }

        /// <summary>UTC time the state was found.</summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string AdditionalInformation { get; set; }
    }
}
