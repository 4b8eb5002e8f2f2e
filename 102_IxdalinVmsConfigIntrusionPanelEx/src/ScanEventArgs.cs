using System;
using Ixdalin.Vms.Shared.WebServices.Contracts.IntrusionPanelScan;


namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Defines an enum for the scan error cases occuring within the scan dialogs.
    /// </summary>
    public enum ScanErrorType
    {
        /// <summary>
        /// No error; ScanState then holds the data of the scan that was performed.
        /// </summary>
        None,
        ConnectionError,
        ResponseError,
        AuthenticationError,
        /// <summary>
        /// The network holds no further panels to scan, so ScanState can be null.
        /// </summary>
        NoMoreScans,
        ConnectedUnderOtherCredentials,
        OtherError
    }

    /// <summary>
    /// Class containing additional info about a scan.
    /// </summary>
    public class ScanEventArgs : EventArgs
    {
        /// <summary>
        /// A public getter/setter property which is holding an IntrusionPanelScanState
        /// containing the data of an actual scan. Can be null if either no scan was performed
        /// because of an error or if there are no more devices to scan.
        /// </summary>
        public IntrusionPanelScanState ScanState { get; private set; }

        /// <summary>
        /// A public getter/setter property which is holding the type of an error.
        /// </summary>
        public ScanErrorType ScanErrorType { get; private set; }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="scanState">The <see cref="IntrusionPanelScanState"/> containing the data of an actual scan.</param>
        /// <param name="scanErrorType">The <see cref="ScanErrorType"/> which needed to be logged.</param>
        public ScanEventArgs(IntrusionPanelScanState scanState, ScanErrorType scanErrorType)
        {
            // Both values are fixed here; the private setters keep handlers from changing them
            // after the event is raised.
            ScanState = scanState;
            ScanErrorType = scanErrorType;
        }
    }
}
