/*
 * Finds devices with the SDK's device finder and reports each address once, as an encoder, a
 * decoder or both, through DeviceDetectedEvent. Scan configures and starts the finder.
 * OnDeviceDetected then filters each report, records it by IP address in ipAddress2DeviceInfo,
 * reads capabilities for some devices and starts an asynchronous connect. OnConnectResult recovers
 * the address from the connect URL, looks up the recorded entry, derives the authentication state
 * from the connect result, builds the device objects and disconnects. Exceptions in that second
 * step go to ExceptionOccured instead of propagating.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using Ixdalin.VideoSDK;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.ScanInterfaces;
using Ixdalin.Vms.Core.VideoSDK;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.VideoSDK.Device;
using Ixdalin.VideoSDK.Video;
using log4net;
using ObjectRepository.Packages.Vms;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.VideoSDK.GCALib;

namespace Ixdalin.Vms.Config.Scan
{
    public class SDKScan : IScan
    {
        #region field(s)

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SDKScan));
        private const string VcsProgId = "GCA.VIP.DeviceProxy";
        private const string DefaultProtocol = "https";
        private readonly DeviceFinderClass deviceFinder;
        private readonly DeviceConnectorClass deviceConnector;
        private readonly IDeviceDataPredicate nvrEncoderFilter;
        private ICapabilitiesReader capabilitiesReader;
        /// <summary>
        /// Maps an IP address string to its InfoPair and is filled only in OnDeviceDetected. Scan
        /// never clears it, so an address seen once is skipped by later scans on the same instance.
        /// OnConnectResult depends on the entry being present.
        /// </summary>
        private Hashtable ipAddress2DeviceInfo;
        /// <summary>
        /// Null or empty means no filtering; otherwise only a device whose address string is
        /// exactly equal is handled.
        /// </summary>
        private string ipAdressFilter;

        #endregion

        #region constructor

        /// <summary>
        /// A scan reporting the devices the SDK's discovery finds: only VCS devices, encoders of the types the filter
        /// accepts, each one connected once to learn whether it asks for a password.
        /// </summary>
        public SDKScan(IDeviceDataPredicate nvrEncoderFilter, ICapabilitiesReader capabilitiesReader)
        {
            this.nvrEncoderFilter = nvrEncoderFilter;
            this.capabilitiesReader = capabilitiesReader;
            ipAddress2DeviceInfo = new Hashtable();
            deviceFinder = new DeviceFinderClass();
            // Both handlers are attached once here, so every Scan call on this instance feeds the
            // same table.
            deviceFinder.DeviceDetected += OnDeviceDetected;
            deviceConnector = new DeviceConnectorClass();
            deviceConnector.ConnectResult += OnConnectResult;
        }

        #endregion

        #region event(s)

        /// <summary>
        /// Event handler for device exceptions.
        /// </summary>
        /// <remarks>
        /// Exceptions occuring when processing DeviceInfo do not lead to execution of device scan and therefore
        /// may force lead to a wrong result.
        /// </remarks>
        public event ExceptionHandler ExceptionOccured;

        /// <summary>
        /// Event containing the detected device
        /// </summary>
        public event DeviceDetected DeviceDetectedEvent;

        #endregion

        #region ip property

        /// <summary>
        /// Sets or gets the ip address filter.
        /// </summary>
        /// <value>
        /// The ip adress filter.
        /// </value>
        public string IpAdressFilter
        {
            get { return ipAdressFilter; }
            set { ipAdressFilter = value; }
        }

        #endregion

        #region scan

        public void Scan()
        {
            // Duplicate IPs are off, and the table below also keeps only the first report per
            // address.
            deviceFinder.EnableDuplicateIP = false;
            // DiscoveryModeProvider keeps the mode in static fields, so the configuration value is
            // read once and shared by every scan in the process.
            deviceFinder.DiscoveryMode = new DiscoveryModeProvider().Mode;

            deviceFinder.StartDetect(0);
            Log.Debug(typeof (SDKScan), MethodBase.GetCurrentMethod(), "Starting SDK scan");
        }

        public void Scan(string adressFilter)
        {
            // The filter stays set for later parameterless Scan calls.
            IpAdressFilter = adressFilter;
            Scan();
        }

        #endregion

        #region private method(s)

        /// <summary>
        /// Event handler when a device is found.
        /// </summary>
        /// <param name="deviceInfo">The detected device.</param>
        private void OnDeviceDetected(DeviceInfo deviceInfo)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("IPAddress: {0} / URL: {1} / Name: {2} / Description: {3} / Type: {4} / SubType: {5} / ProgID: {6} / MacAddress: {7} / Audio: {8}",
                    deviceInfo.IPAddress, deviceInfo.URL, deviceInfo.Name, deviceInfo.Description, deviceInfo.Type, deviceInfo.SubType,
                    deviceInfo.ProgID, deviceInfo.MacAddress, deviceInfo.Audio);
            }

            // Only VCS devices that carry an address continue.
            if (deviceInfo == null || deviceInfo.ProgID != VcsProgId || string.IsNullOrEmpty(deviceInfo.IPAddress))
            {
                return;
            }

            // Skip SMB & VRM subtype devices
            if (deviceInfo.Type == DeviceTypeEnum.ISCSI_DEVICE) return;
            if (deviceInfo.Type == DeviceTypeEnum.RECORDING_STATION) return;
            if (deviceInfo.Type == DeviceTypeEnum.ENCODER) return;
            if (deviceInfo.Type == DeviceTypeEnum.NoDevice) return;

            // Encoders whose type the filter rejects are dropped completely.
            if (deviceInfo.SubType == DeviceSubtypeEnum.ENCODER &&
                !nvrEncoderFilter.Accepted(new DeviceTypeDeviceData(deviceInfo.Type)))
            {
                return;
            }

            bool onlyDecoder = false;
            // A decoder whose type the filter rejects is kept but flagged, so OnConnectResult
            // reports it only as a decoder and not also as an encoder.
            if (deviceInfo.SubType == DeviceSubtypeEnum.DECODER && !nvrEncoderFilter.Accepted(new DeviceTypeDeviceData(deviceInfo.Type)))
            {
                // mark as onlyDecoder
                onlyDecoder = true;
            }

            if (!string.IsNullOrEmpty(IpAdressFilter) && !IpAdressFilter.Equals(deviceInfo.IPAddress))
            {
                return;
            }
            
            // The first report for an address wins; later reports of the same address are ignored.
            if (ipAddress2DeviceInfo.Contains(deviceInfo.IPAddress))
            {
                return;
            }

            if (deviceInfo.SubType == DeviceSubtypeEnum.NVR || deviceInfo.SubType == DeviceSubtypeEnum.DECODER)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                bool isClassicDevice;
                // Only the classic flag is used here; the returned type is discarded.
                VcsDeviceFactory.Instance.GetDeviceType((int)deviceInfo.Type, deviceInfo.Audio, 0, out isClassicDevice);
                // Non-classic NVRs and decoders get their capabilities read over HTTPS,
                // synchronously inside the detection handler, which is why the elapsed time is
                // logged below. Classic ones keep null capabilities.
                if (!isClassicDevice)
                {
                    var capability = capabilitiesReader.RetrieveDeviceData(
                        new ConnectionArg(DefaultProtocol, deviceInfo.IPAddress, string.Empty));
                    ipAddress2DeviceInfo.Add(deviceInfo.IPAddress, new InfoPair(deviceInfo, onlyDecoder, capability));
                }
                else
                {
                    ipAddress2DeviceInfo.Add(deviceInfo.IPAddress, new InfoPair(deviceInfo, onlyDecoder));
                }
                stopwatch.Stop();
                Logger.DebugFormat("time for read capabilities: {0} ms, device {1}", stopwatch.ElapsedMilliseconds, deviceInfo.IPAddress);
            }
            else
            {
                ipAddress2DeviceInfo.Add(deviceInfo.IPAddress, new InfoPair(deviceInfo, onlyDecoder));
            }

            try
            {
                Logger.DebugFormat("New device detected (IP: {0}), now trying to connect", deviceInfo.IPAddress);
                deviceConnector.ConnectAsync(@"rcpp://service:@" + deviceInfo.IPAddress, deviceInfo.ProgID);
            }
            catch (Exception ex)
            {
                Logger.Error("Error while invoking ConnectAsync ", ex);
            }
        }

        /// <summary>
        /// Event handler for a connect result.
        /// </summary>
        /// <param name="connectResult">The result.</param>
        /// <param name="url">The urk.</param>
        /// <param name="deviceProxy">The deviceProxy.</param>
        private void OnConnectResult(ConnectResultEnum connectResult, string url, DeviceProxy deviceProxy)
        {
            try
            {
                // This exception is caught below and passed to ExceptionOccured like any other.
                if (url == null)
                {
                    throw new NullReferenceException("We expect URL to be set in OnConnectResult callback. Please check with Video SDK development.");
                }

                Logger.DebugFormat("Device connected (URL: {0}, Result: {1}", url, connectResult);
                // Takes the text after the last '@'. It has to match the key stored in
                // OnDeviceDetected for the lookup on the next line to find the entry.
                var ipAddress = url.Substring(url.LastIndexOf(@"@") + 1);
                // An address missing from the table yields null, and the dereference below then
                // throws into the catch.
                var deviceInfo = (InfoPair)ipAddress2DeviceInfo[ipAddress];

                AuthenticationState canAuthenticate;
                // UNAUTHENTICATED maps to NotAvailable; every other connect result maps to
                // MustAuthenticate.
                if (connectResult == ConnectResultEnum.UNAUTHENTICATED)
                {
                    canAuthenticate = AuthenticationState.NotAvailable;
                }
                else
                {
                    canAuthenticate = AuthenticationState.MustAuthenticate;
                }

                // Check if we have read out the device
                if (DeviceDetectedEvent != null)
                {
                    // With no subscribers nothing is built, but the disconnect below still runs.
                    // UNKOWN and any subtype not listed produce no event.
                    switch (deviceInfo.DeviceInfo.SubType)
                    {
                        case DeviceSubtypeEnum.UNKOWN:
                            break;
                        case DeviceSubtypeEnum.ENCODER:
                            var encoder = new VcsEncoderDevice(deviceInfo.DeviceInfo, canAuthenticate);
                            // An encoder whose device type is 0 is not reported.
                            if (IsEncoderValid(encoder))
                                DeviceDetectedEvent(encoder);
                            break;
                        case DeviceSubtypeEnum.NVR:
                            DeviceDetectedEvent(new VcsDecoderDevice(deviceInfo.DeviceInfo, canAuthenticate, deviceInfo.Capabilities));
                            break;
                        case DeviceSubtypeEnum.DECODER:
                            if (deviceInfo.OnlyDecoder)
                            {
                                DeviceDetectedEvent(new VcsDecoderDevice(deviceInfo.DeviceInfo, canAuthenticate, deviceInfo.Capabilities));
                            }
                            else
                            {
                                // A decoder the filter accepts is reported twice: first as an
                                // encoder, when its type is non-zero, then as a decoder with the
                                // recorded capabilities.
                                var decoderAsEncoder = new VcsEncoderDevice(deviceInfo.DeviceInfo, canAuthenticate);
                                if (IsEncoderValid(decoderAsEncoder))
                                    DeviceDetectedEvent(decoderAsEncoder);

                                DeviceDetectedEvent(new VcsDecoderDevice(deviceInfo.DeviceInfo, canAuthenticate, deviceInfo.Capabilities));
                            }
                            break;
                    }
                }

                // Disconnect from device since we won't use it anymore.
                if (deviceProxy != null)
                {
                    // Only these two results lead to a disconnect; for any other result the proxy
                    // is left as it is.
                    if (connectResult == ConnectResultEnum.CONNECTED || connectResult == ConnectResultEnum.FULLAUTHENTICATION)
                    {
                        // we are able to connect, so we disconnect immediatly. We can irgnore the result since we won't reuse the DeviceProxy.
                        deviceProxy.Disconnect();
                    }
                }
            }
            catch (Exception exception)
            {
                // Make sure that a exception happened in DeviceDetected does not prevent application from executing.
                // Signal this ati the end of the discovery.
                if (ExceptionOccured != null)
                    ExceptionOccured(exception);
            }
        }

        private bool IsEncoderValid(VcsEncoderDevice encoder)
        {
            //Decoder device type is 0 - so encoder is not valid decoder 
            return encoder.DeviceType != 0;
        }

        #endregion

        #region private class(es)

        /// <summary>
        /// Minimal IDeviceData used only to ask nvrEncoderFilter about a device type. Only
        /// DeviceTypeId and DeviceType return values and every other member throws
        /// NotImplementedException, so the predicate must read only those two.
        /// </summary>
        private class DeviceTypeDeviceData : IDeviceData
        {
            private readonly string deviceType;
            private int deviceTypeId;

            public DeviceTypeDeviceData(DeviceTypeEnum deviceType)
            {
                // The id is the enum's numeric value, while DeviceType holds its name, such as
                // ENCODER.
                deviceTypeId = (int)deviceType;
                if (deviceType == DeviceTypeEnum.VRM_210_4000)
                {
                    this.deviceType = DeviceTypeEnum.VRM_210_4000.ToString();
                }
                else
                {
                    this.deviceType = deviceType.ToString();
                }
            }

            string IDeviceData.DisplayName
            {
                get { throw new NotImplementedException(); }
            }

            string IDeviceData.Description
            {
                get { throw new NotImplementedException(); }
            }

            string IDeviceData.IpAddress
            {
                get { throw new NotImplementedException(); }
            }
            string IDeviceData.MacAddress
            {
                get { throw new NotImplementedException(); }
            }

            int IDeviceData.DeviceTypeId
            {
                get { return deviceTypeId; }
            }
            string IDeviceData.DeviceType
            {
                get { return deviceType; }
            }

            string IDeviceData.ProgId
            {
                get { throw new NotImplementedException(); }
            }

            StreamProcessingType IDeviceData.ProcessingType
            {
                get { throw new NotImplementedException(); }
            }

            public string Url { get { throw new NotImplementedException(); } }
            public System.Collections.Generic.IEnumerable<string> AllUrls { get { throw new NotImplementedException(); } }
            public bool SupportsHttps { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
            public bool SupportsAudio { get { throw new NotImplementedException(); } }
            public string NetworkScanResponseDetails { get { throw new NotImplementedException(); } }
        }

        /// <summary>
        /// Detection record kept per address until the connect result arrives. Capabilities stays
        /// null with the two-argument constructor, which makes VcsDecoderDevice.Create take the
        /// classic factory path.
        /// </summary>
        private class InfoPair
        {
            public InfoPair(DeviceInfo deviceInfo, bool onlyDecoder, GenericCapabilities capabilities)
            {
                DeviceInfo = deviceInfo;
                Capabilities = capabilities;
                OnlyDecoder = onlyDecoder;
            }

            public InfoPair(DeviceInfo deviceInfo, bool onlyDecoder)
            {
                DeviceInfo = deviceInfo;
                OnlyDecoder = onlyDecoder;
            }

            public bool OnlyDecoder { get; private set; }
            public DeviceInfo DeviceInfo { get; private set; }
            public GenericCapabilities Capabilities { get; private set; }
        }

        #endregion
    }
}
