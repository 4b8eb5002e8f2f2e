namespace Ixdalin.Vms.Shared.WebServices.Contracts.LicensePlateReader
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    /// <summary>
    /// Reads the identity of a license plate reader camera at a network address ("host:port").
    /// </summary>
    [ServiceContract]
    public interface ILicensePlateReaderService
    {
        /// <summary>
        /// Null when the device cannot be connected.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        Task<LicensePlateReaderData> GetDeviceDataAsync(string networkAddress, string username, string password, TimeSpan operationTimeout);
    }

    [DataContract]
    public class LicensePlateReaderData
    {
        [DataMember]
        public LicensePlateReaderConnectionState ConnectionState { get; set; }

        [DataMember]
        public string DeviceType { get; set; }

        [DataMember]
        public long SerialNumber { get; set; }

        [DataMember]
        public string FirmwareVersion { get; set; }
    }

    [DataContract]
    public enum LicensePlateReaderConnectionState
    {
        [EnumMember] Disconnected = 0,
        [EnumMember] Connecting,
        [EnumMember] Connected,
    }
}
