namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Factory class that creates an instance of IIntrusionPanelScanner.
    /// </summary>
    public interface IIntrusionPanelScannerFactory
    {
        /// <summary>
        /// Creates an instance of IIntrusionPanelScanner.
        /// </summary>
        /// <returns>Instance of IIntrusionPanelScanner.</returns>
        IIntrusionPanelScanner Create();
    }
}
