namespace Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// Facts about the central server host: id, time zone, names, video network adapter, version,
    /// and whether a mobile video service may use it.
    /// </summary>
    [ServiceContract]
    public interface IServerInformationService
    {
        [OperationContract]
        Guid GetServerId();

        [OperationContract]
        WcfTimeZoneInfo GetTimeZone();

        [OperationContract]
        string GetSerializedTimeZoneInfo();

        [OperationContract]
        string GetHostName();

        [OperationContract]
        string GetRemoteServerNameOrIp();

        [OperationContract]
        MvsConfigurationCheckResult CheckAccessForMobileVideoService();

        [OperationContract]
        NetworkAdapterInfo GetVideoNetworkAdapterInfo();

        [OperationContract]
        string GetSoftwareVersion();
    }

    /// <summary>
    /// The parts of a TimeZoneInfo a client needs, in transferable form.
    /// </summary>
    [DataContract]
    public class WcfTimeZoneInfo
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string StandardName { get; set; }

        [DataMember]
        public string DaylightName { get; set; }

        [DataMember]
        public TimeSpan UtcOffset { get; set; }

        [DataMember]
        public TimeSpan BaseUtcOffset { get; set; }

        [DataMember]
        public bool SupportsDaylightSavingTime { get; set; }
    }

    [DataContract]
    public class NetworkAdapterInfo
    {
        [DataMember]
        public string AddressIpV4 { get; set; }

        [DataMember]
        public string AdapterName { get; set; }

        [DataMember]
        public string MacAddress { get; set; }
    }
}
