namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>
    /// Role of a VRM; Primary is zero and so is the default.
    /// </summary>
    public enum VrmType
    {
        Primary = 0,
        Secondary = 1,
        /// <summary>The scan wizard's (045) names: a master is the primary VRM, a slave the secondary; None is no VRM.</summary>
        Master = Primary,
        Slave = Secondary,
        None = 2
    }
}
