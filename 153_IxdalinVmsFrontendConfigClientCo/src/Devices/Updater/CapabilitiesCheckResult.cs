namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater
{
    /// <summary>The outcome of reading a device's capabilities: whether they can replace the stored ones, and what was read.</summary>
    public class CapabilitiesCheckResult
    {
        public bool CanUpdateCapabilities { get; set; }

        public object Capabilities { get; set; }
    }
}
