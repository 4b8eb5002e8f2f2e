namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
    /// <summary>
    /// What reading a discovered LUN's block device info found (DiscoveredLun.State; Unknown until read).
    /// </summary>
    public enum LunStateEnum
    {
        Unknown,
        Formatted,
        Unformatted,
        Failed
    }
}
