/*
 * Creates scanners that all share the one panel container given here. Each Create returns a new
 * scanner with its own executor and its own recent-scan list.
 */
using Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp
{
    /// <summary>
    ///     Implementation of IIntrusionPanelScannerFactory.
    /// </summary>
    public class IntrusionPanelScannerFactory : IIntrusionPanelScannerFactory
    {
        private readonly IIntrusionPanelsContainer intrusionPanelsContainer;

        /// <inheritdoc />
        public IntrusionPanelScannerFactory(IIntrusionPanelsContainer intrusionPanelsContainer)
        {
            this.intrusionPanelsContainer = intrusionPanelsContainer;
        }

        /// <inheritdoc />
        public IIntrusionPanelScanner Create()
        {
            return new IntrusionPanelScanner(intrusionPanelsContainer);
        }
    }
}
