namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Kinds carried by IntrusionPanelScannerException; members take implicit values from zero, so
    /// reordering changes the values of existing members.
    /// </summary>
    public enum IntrusionPanelScannerErrorType
    {
        /// <summary>
        /// No more scans could be created.
        /// </summary>
        NoMoreScans,

        /// <summary>
        /// The results of the scan are not ready and, therefore, can't be returned.
        /// </summary>
        ResultsNotReady,

        /// <summary>
        /// A previous scan has been performed using some other credentials. Currently only a single
        /// scan may be performed.
        /// </summary>
        ConnectedUnderOtherCredentials,
        
        /// <summary>
        /// Other error.
        /// </summary>
        OtherError
    }
}
