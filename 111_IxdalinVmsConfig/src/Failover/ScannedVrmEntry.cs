namespace Ixdalin.Vms.Config.Failover
{
    /// <summary>
    /// A scanned VRM offered as failover VRM: a row of the dialog's grid.
    /// </summary>
    internal class ScannedVrmEntry
    {
        public static readonly string NetworkAddressPropertyName = "NetworkAddress";
        public static readonly string DisplayNamePropertyName = "DisplayName";

        public ScannedVrmEntry(string networkAddress, string displayName)
        {
            NetworkAddress = networkAddress;
            DisplayName = displayName;
        }

        public string NetworkAddress { get; }

        public string DisplayName { get; }
    }
}
