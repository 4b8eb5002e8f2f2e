namespace Ixdalin.Net
{
    /// <summary>
    /// One network adapter's settings as NetworkManagementService.GetAllAdapterConfigurations reads them
    /// (registry first, WMI second).
    /// </summary>
    public class AdapterConfiguration
    {
        public string Name { get; set; }

        public bool IsDHCPMode { get; set; }

        public string IpAddress { get; set; }

        public string SubnetMask { get; set; }

        public string DefaultGateway { get; set; }

        public string DNSServer { get; set; }

        public string AdapterId { get; set; }

        /// <summary>
        /// The NetworkInterfaceType name, or null for an adapter built through NetworkManagementService.Create.
        /// </summary>
        public string AdapterType { get; set; }
    }
}
