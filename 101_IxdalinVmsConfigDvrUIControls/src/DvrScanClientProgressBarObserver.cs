/*
 * Both entry points build a DvrScanClient and hand it to Run: Scan builds it from typed-in
 * connection details, Rescan from an existing DVR data object. Either way the given validator is
 * wrapped in a SharedNetworkAddressValidatorAdapter. Run hooks an error message onto ScanFinished
 * and then calls Scan directly on the calling thread, with the wait cursor showing.
 */
using System.Windows.Forms;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Frontend.Shared.Dvr.DvrDeviceScanClient;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.DvrUIControls
{
    /// <summary>
    /// Runs a DVR scan (DvrScanClient) with the wait cursor showing and shows its error, if any.
    /// </summary>
    internal class DvrScanClientProgressBarObserver
    {
        public void Scan(ObjectBroker broker, string displayName, string networkAddress, string userName, string password,
                         bool useHttps, INetworkAddressValidator networkAddressValidator)
        {
            Run(new DvrScanClient(broker, displayName, networkAddress, userName, password, useHttps,
                                  new SharedNetworkAddressValidatorAdapter(networkAddressValidator)));
        }

        public void Rescan(ObjectBroker broker, DvrServerDeviceDataObject dvr, INetworkAddressValidator networkAddressValidator)
        {
            Run(new DvrScanClient(broker, dvr, new SharedNetworkAddressValidatorAdapter(networkAddressValidator)));
        }

        private static void Run(DvrScanClient scanClient)
        {
            // Subscribed before Scan is called, so no finish notice can be missed. Only the Error
            // status shows a message; every other outcome passes silently.
            scanClient.ScanFinished += (sender, args) =>
            {
                if (args.ScanStatus == ScanStatus.Error)
                {
                    MessageBox.ShowError(args.ScanStatusMessage);
                }
            };
            // Scan is called on this thread, so the wait cursor stays until the call returns and
            // is then set back to the default.
            Cursor.Current = Cursors.WaitCursor;
            scanClient.Scan();
            Cursor.Current = Cursors.Default;
        }
    }
}
