/*
 * WCF contract for the host's operating-system settings. GetAccessLevel tells the caller whether
 * it may only read or may also write. The Get/Set pairs exchange time zones, time servers, the
 * computer name and adapter configurations, and every operation except GetAccessLevel declares
 * SystemSettingsFault, with a code and a detail string.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Reads and changes operating-system settings of the server host (time zone, time servers,
    /// computer name, network adapters, reboot); failures come as SystemSettingsFault.
    /// </summary>
    [ServiceContract]
    public interface ISystemSettingsService
    {
        /// <summary>
        /// Declares no fault, unlike every other operation here, so a caller can ask for its level
        /// before trying the rest.
        /// </summary>
        [OperationContract]
        SystemSettingsAccessLevel GetAccessLevel();

        /// <summary>
        /// The getters return time zones as strings, while SetSystemTimeZone takes a separate id
        /// plus a flag that turns off daylight saving adjustments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        string GetSerializedCurrentSystemTimeZone();

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        string[] GetSerializedSystemTimeZones();

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        void SetSystemTimeZone(string timeZoneId, bool disableDaylightSavingTimeAdjustments);

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        string[] GetTimeServers();

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        void SetTimeServers(string[] timeServers);

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        string GetComputerName();

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        void SetComputerName(string name);

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        NetworkAdapterConfigurationData[] GetNetworkAdapterConfigurations();

        /// <summary>
        /// The adapter is chosen by adapterName, separately from the Name inside newConfiguration.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        void SetNetworkAdapterConfiguration(string adapterName, NetworkAdapterConfigurationData newConfiguration);

        [OperationContract]
        [FaultContract(typeof(SystemSettingsFault))]
        void Reboot();
    }

    /// <summary>
    /// Ordered: a caller may run an operation when its level is at least the one required.
    /// </summary>
    [DataContract]
    public enum SystemSettingsAccessLevel
    {
        /// <summary>
        /// Unknown is 0, the default and the lowest level, so a comparison against Read or
        /// ReadAndWrite fails when no level was set.
        /// </summary>
        [EnumMember] Unknown = 0,
        [EnumMember] Read,
        [EnumMember] ReadAndWrite,
    }

    [DataContract]
    public enum SystemSettingsFaultCode
    {
        [EnumMember] Unknown = 0,
        [EnumMember] AccessViolation,
    }

    [DataContract]
    public class SystemSettingsFault
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public SystemSettingsFaultCode FaultCode { get; set; }

        [DataMember]
        public string Detail { get; set; }
    }

    /// <summary>
    /// IPv4 configuration of one network adapter; the static fields apply only without DHCP.
    /// </summary>
    [DataContract]
    public class NetworkAdapterConfigurationData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool DhcpModeEnabled { get; set; }

        /// <summary>
        /// Addresses are plain strings, so the contract itself does not check their format.
        /// </summary>
        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string SubnetMask { get; set; }

        [DataMember]
        public string DefaultGateway { get; set; }

        [DataMember]
        public string DnsServer { get; set; }

        [DataMember]
        public string AdapterId { get; set; }

        [DataMember]
        public string AdapterType { get; set; }
    }
}
