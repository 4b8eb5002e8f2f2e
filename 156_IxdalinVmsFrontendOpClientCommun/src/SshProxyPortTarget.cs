namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    /// Chooses which port range an SSH port allocation serves. Each session allocates ranges
    /// separately per target and releases them together.
    /// </summary>
    public enum SshProxyPortTarget
    {
        /// <summary>
        ///     The port range used to connect VMS services
        /// </summary>
        VmsService,

        /// <summary>
        ///     The port range used to connect network devices
        /// </summary>
        NetworkDevice,
    }
}
