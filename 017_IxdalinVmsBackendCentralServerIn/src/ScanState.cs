namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Enumeration of scan states.
    /// </summary>
    public enum ScanState
    {
        /// <summary>
        /// Indicates that the scan is scheduled.
        /// </summary>
        Scheduled,

        /// <summary>
        /// Indicates that the scan is running.
        /// </summary>
        Running,

        /// <summary>
        /// Indicates that the scan has been canceled.
        /// </summary>
        Canceled,

        /// <summary>
        /// Indicates that the scan has succeeded.
        /// </summary>
        Succeeded,

        /// <summary>
        /// Indicates that the scan has failed.
        /// </summary>
        Failed
    }
}
