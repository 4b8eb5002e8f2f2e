/*
 * Connects to a recorder through the video SDK's device connector, adds the video inputs, alarm
 * inputs and relays it reports into a DvrServerDeviceDataObject, and reports the outcome through
 * ScanFinished. The first constructor builds a fresh data object from the entered address and
 * credentials and marks it new, so a successful Scan passes it to the broker. The second
 * constructor wraps an object that is already configured, and Scan then only extends it in place.
 * Scan runs synchronously, and both its failure path and its success path end by raising
 * ScanFinished.
 */
using System;
using System.Linq;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.GCALib;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;

namespace Ixdalin.Vms.Frontend.Shared.Dvr.DvrDeviceScanClient
{
    public enum ScanStatus
    {
        Ok,
        Error
    }

    public class ScanFinishedEventArgs : EventArgs
    {
        public ScanFinishedEventArgs(ScanStatus scanStatus, string scanStatusMessage)
        {
            ScanStatus = scanStatus;
            ScanStatusMessage = scanStatusMessage;
        }

        public ScanStatus ScanStatus { get; private set; }

        public string ScanStatusMessage { get; private set; }
    }

    /// <summary>
    /// Scans a DVR over the video SDK: a new recorder is added to the configuration with the cameras, inputs and
    /// relays it reports; a rescan adds the channels the recorder lacks, by number. A recorder that can't be reached
    /// is not added. ScanFinished is raised on the calling thread when Scan returns.
    /// </summary>
    public class DvrScanClient
    {
        private readonly IAddRemoveBroker broker;
        private readonly DvrServerDeviceDataObject dvr;
        /// <summary>
        /// Set only by the constructor that builds a new data object; it decides whether a
        /// successful Scan calls broker.Add.
        /// </summary>
        private readonly bool isNew;
        private readonly SharedNetworkAddressValidatorAdapter networkAddressValidator;

        public DvrScanClient(IAddRemoveBroker broker, string displayName, string networkAddress, string userName, string password,
                             bool useHttps, SharedNetworkAddressValidatorAdapter networkAddressValidator)
        {
            this.broker = broker;
            this.networkAddressValidator = networkAddressValidator;
            dvr = new DvrServerDeviceDataObject();
            dvr.DisplayName = displayName;
            dvr.NetworkAddress = networkAddress;
            dvr.UserName = userName;
            dvr.UserPassword = password;
            dvr.UseHttps = useHttps;
            isNew = true;
        }

        /// <summary>
        /// Rescan of a configured recorder: isNew keeps its default false, so Scan never adds the
        /// object to the broker a second time.
        /// </summary>
        public DvrScanClient(IAddRemoveBroker broker, DvrServerDeviceDataObject dvr, SharedNetworkAddressValidatorAdapter networkAddressValidator)
        {
            this.broker = broker;
            this.dvr = dvr;
            this.networkAddressValidator = networkAddressValidator;
        }

        public event EventHandler<ScanFinishedEventArgs> ScanFinished;

        public void Scan()
        {
            var url = (dvr.UseHttps ? "https://" : "http://") + dvr.UserName + ":" + dvr.UserPassword + "@" + dvr.NetworkAddress;
            // The data object's current ProgId is passed as it is; after a successful connection
            // it is replaced by the ProgID the device itself reports.
            var proxy = new DeviceConnectorClass().Connect(url, dvr.ProgId);
            if (proxy.ConnectionState != ConnectResultEnum.creConnected)
            {
                // The failure message is the network address, a colon, and the connection state;
                // no channels are added.
                ScanFinished?.Invoke(this, new ScanFinishedEventArgs(ScanStatus.Error, dvr.NetworkAddress + ": " + proxy.ConnectionState));
                return;
            }

            dvr.ProgId = proxy.Info.ProgID;
            // Matching is by number only, so an existing camera keeps its name. Because Where is
            // evaluated lazily, a second reported input with a number added earlier in this loop
            // is skipped as well.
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
            // The proxy is disconnected before broker.Add and the event, so the connection is not
            // held while subscribers run.
            proxy.Disconnect();
            if (isNew)
            {
                broker.Add(dvr);
            }
            // Success always carries an empty message.
            ScanFinished?.Invoke(this, new ScanFinishedEventArgs(ScanStatus.Ok, string.Empty));
        }
    }
}
