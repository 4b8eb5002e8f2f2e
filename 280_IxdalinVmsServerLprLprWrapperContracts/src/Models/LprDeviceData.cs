namespace Ixdalin.Vms.Server.Lpr.LprWrapper.Contracts.Models
{
    /// <summary>
    /// What a licence plate reader camera reports about itself.
    /// </summary>
    public class LprDeviceData
    {
        public LprConnectionStateEnum ConnectionState { get; set; }

        public string DeviceType { get; set; }

        public long SerialNumber { get; set; }

        public string FirmwareVersion { get; set; }
    }
}
