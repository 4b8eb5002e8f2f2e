using Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.IntrusionPanelScanService
{
    /// <summary>
    /// Hosts the intrusion panel scan service (its endpoint in 213's app.config) on one scanner of the wired factory,
    /// so every caller sees the scans it started.
    /// </summary>
    public class IntrusionPanelScanServiceHost : StartAwareServiceHostMgr<IntrusionPanelScanServiceImpl>
    {
        internal static IIntrusionPanelScanner Scanner { get; private set; }

        public IntrusionPanelScanServiceHost(IIntrusionPanelScannerFactory scannerFactory)
        {
            Scanner = scannerFactory.Create();
        }
    }
}
