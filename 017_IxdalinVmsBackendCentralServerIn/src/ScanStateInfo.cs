namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    using System;

    /// <summary>
    /// Contains all known information about some particular scan.
    /// </summary>
    public class ScanStateInfo
    {
        /// <summary>
        /// Gets or sets the ID of the scan.
        /// </summary>
        public Guid ScanId
        {
            // Matches an ID passed to GetScanStates, so callers can pair entries with their
            // request.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the scan's state.
        /// </summary>
        public ScanState ScanState
        {
            // An unset value reads as Scheduled, the zero member, so a blank instance looks
            // pending.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the information about the error that occurred while scanning. The value is <see langword="null"/> if no error occurred.
        /// </summary>
        public ScanErrorInfo ErrorInfo
        {
            // Read only after checking ScanState, since null means no error.
            get;
            set;
        }
    }
}
