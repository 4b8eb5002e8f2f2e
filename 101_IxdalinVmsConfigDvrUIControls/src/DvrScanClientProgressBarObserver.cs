using System;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.GCALib;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.DvrUIControls
{
    /// <summary>
    /// Scans a DVR over the video SDK while the wait cursor shows, and puts the recorder with its cameras, inputs
    /// and relays into the repository. A recorder that can't be reached is not added.
    /// </summary>
    internal class DvrScanClientProgressBarObserver
    {
        public void Scan(ObjectBroker broker, string displayName, string networkAddress, string userName, string password,
                         bool useHttps, INetworkAddressValidator networkAddressValidator)
        {
            var dvr = new DvrServerDeviceDataObject();
            dvr.DisplayName = displayName;
            dvr.NetworkAddress = networkAddress;
            dvr.UserName = userName;
            dvr.UserPassword = password;
            dvr.UseHttps = useHttps;
            if (Read(dvr))
            {
                broker.Add(dvr);
            }
        }

        public void Rescan(ObjectBroker broker, DvrServerDeviceDataObject dvr, INetworkAddressValidator networkAddressValidator)
        {
            Read(dvr);
        }

        /// <summary>Adds each channel the recorder reports that the data object lacks, by number.</summary>
        private static bool Read(DvrServerDeviceDataObject dvr)
        {
            Cursor.Current = Cursors.WaitCursor;
            var url = (dvr.UseHttps ? "https://" : "http://") + dvr.UserName + ":" + dvr.UserPassword + "@" + dvr.NetworkAddress;
            var proxy = new DeviceConnectorClass().Connect(url, dvr.ProgId);
            Cursor.Current = Cursors.Default;
            if (proxy.ConnectionState != ConnectResultEnum.creConnected)
            {
                MessageBox.ShowError(string.Format("{0}: {1}", dvr.NetworkAddress, proxy.ConnectionState));
                return false;
            }

            dvr.ProgId = proxy.Info.ProgID;
            foreach (var input in proxy.VideoInputs.Where(i => !dvr.Cameras.Any(c => c.VideoInputNumber == i.Number)))
            {
                dvr.Cameras.Add(new DvrCameraDataObject(input.Name, input.Number));
            }
            foreach (var input in proxy.AlarmInputs.Where(i => !dvr.Inputs.Any(c => c.AlarmInputNumber == i.Number)))
            {
                dvr.Inputs.Add(new DvrInputDataObject(input.Name, input.Number));
            }
            foreach (var relay in proxy.Relays.Where(i => !dvr.Relays.Any(c => c.RelayNumber == i.Number)))
            {
                dvr.Relays.Add(new DvrRelayDataObject(relay.Name, relay.Number, false));
            }
            proxy.Disconnect();
            return true;
        }
    }
}
