namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Pairs a scan failure kind with its text; a missing Error reads as ConnectionError, the zero
    /// member.
    /// </summary>
    public class ScanErrorInfo
    {
        /// <summary>
        /// Gets or sets the error that occurred while scanning.
        /// </summary>
        public ScanError Error
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description of the occurred error.
        /// </summary>
        public string ErrorText
        {
            get;
            set;
        }
    }
}
