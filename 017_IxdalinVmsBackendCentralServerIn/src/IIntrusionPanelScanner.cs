namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    using System;

    /// <summary>
    /// Used for obtaining the structure (devices and addressable functions (aka points, areas etc.)) of any intrusion panel.
    /// </summary>
    /// <remarks>
    /// <para>
    /// All types and features of all panels are supported: the ways the panels' configuration is stored (EEPROM, smart card
    /// etc.), Panel800 and secure/non-secure versions.
    /// </para>
    /// <para>
    /// Scanning is performed asynchronously. Only one scan may be active or completed but not deleted at any time else an
    /// exception is thrown. A completed scan may be obtained or deleted. A scan in some other state may not be obtained or
    /// deleted.
    /// </para>
    /// <para>
    /// A scan may not be performed while an error message box with the determined description is shown upon call of each
    /// method except the one for deleting a scan. Also see <see cref="IntrusionPanelScannerErrorType.ConnectedUnderOtherCredentials"/>.
    /// </para>
    /// </remarks>
    public interface IIntrusionPanelScanner : IDisposable
    {
        /// <summary>
        /// Creates a new scan using specified parameters.
        /// </summary>
        /// <param name="host">The host to connect to.</param>
        /// <param name="port">The port to connect to.</param>
        /// <param name="password">The password for logging into the panel.</param>
        /// <returns>The ID of the created scan.</returns>
        /// <exception cref="IntrusionPanelScannerException">
        /// <see cref="IntrusionPanelScannerErrorType.ConnectedUnderOtherCredentials"/>: A previous scan has been
        /// performed using some other credentials. Currently only a single scan may be performed.
        /// <para>See also: <see cref="IIntrusionPanelScanner"/>.</para>
        /// </exception>
        /// <exception cref="ScanException">
        /// Exception that indicates scan error. See <see cref="ScanError"/>.
        /// </exception>
        Guid StartScan(string host, int port, string password);

        /// <summary>
        /// Cancels the scan with the determined ID.
        /// </summary>
        /// <param name="scanId">The ID of the scan to cancel.</param>
        /// <returns>See documentation.</returns>
        /// <exception cref="IntrusionPanelScannerException">
        /// <see cref="IntrusionPanelScannerErrorType.NoMoreScans"/>: No more scans could be created.
        /// </exception>
        bool CancelScan(Guid scanId);

        /// <summary>
        /// Gets the current state of the scans with the determined IDs.
        /// </summary>
        /// <param name="scanIds">The IDs of the scans.</param>
        /// <returns>
        /// An array of structures with the current state of the determined scans, i.e. their count, nullability and ordering of
        /// elements match the determined.
        /// </returns>
        /// <exception cref="IntrusionPanelScannerException">
        /// <see cref="IntrusionPanelScannerErrorType.NoMoreScans"/>: There are no more scans for which information could be
        /// returned.
        /// </exception>
        /// <exception cref="ScanException">
        /// The information about at least one of the scans could not be obtained. See <see cref="ScanError"/>.
        /// </exception>
        ScanStateInfo[] GetScanStates(Guid[] scanIds);

        /// <summary>
        /// Gets the results of the scan with the determined ID. It's possible to obtain them in parts using pagination. Can be
        /// called only when scan's state is <see cref="ScanState.Succeeded"/>. The scan is removed after this call.
        /// </summary>
        /// <param name="scanId">The ID of the scan.</param>
        /// <param name="panelEntityType">
        /// Indicates which data to obtain: <see cref="PanelDevice">devices</see>, <see cref="PanelArea">areas</see>,
        /// <see cref="PanelPoint">points</see> or <see cref="PanelOutput">outputs</see> or <see cref="PanelDoor">doors</see>. The type of result array elements must
        /// correspond to the determined entity type else the behavior is undefined.
        /// </param>
        /// <param name="from">
        /// The offset of the first data to return within the overall results. The value must be greater than or equal to zero
        /// and less than the size of the overall results else <see cref="IntrusionPanelScannerErrorType.NoMoreScans"/> is
        /// returned.
        /// </param>
        /// <param name="count">The amount of data to return. The value must be greater than zero else zero values are returned.</param>
        /// <returns>
        /// An array of box navigation paths for all of the panel's devices, not <see langword="null"/>. The value is not empty
        /// if the scan was successful and no error occurred else the behavior is undefined. The amount of returned items is as
        /// determined but no more than the determined amount. The requested items start at the determined position. Sequential
        /// request with pagination returns a complete set of data.
        /// </returns>
        /// <exception cref="IntrusionPanelScannerException">
        /// <see cref="IntrusionPanelScannerErrorType.ResultsNotReady"/>: The results of the scan are not ready and, therefore,
        /// can't be returned.
        /// </exception>
        /// <exception cref="ScanException">
        /// Exception that indicates scan error. See <see cref="ScanError"/>.
        /// </exception>
        PanelEntity[] GetScanResults(Guid scanId, PanelEntityType panelEntityType, int from, int count);
    }
}
