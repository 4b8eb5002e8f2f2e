namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>
    /// Role of a VRM; Primary is zero and so is the default.
    /// </summary>
    public enum VrmType
    {
        Primary = 0,
        Secondary = 1
    }
}
