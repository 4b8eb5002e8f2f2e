/*
 * Drives the SDK scan and the initial device scan against devices registered in StandInDevices and
 * checks which of them are reported, and as what. Device builds each registered device. Scan hooks
 * a countdown to the scan's detection event, so a test blocks until the expected number of reports
 * arrive, and then hands back the collected reports. Each test clears StandInDevices before and
 * after it runs, because that list is shared by every test in the process.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.VideoSDK.Device;
using Ixdalin.Vms.Config.Scan;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Discovery;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using Xunit;

namespace Ixdalin.Tests.ConfigScan
{
    public class SdkScanTests
    {
        /// <summary>
        /// Registers the core packages and the assembly holding VcsPackage once, before any test of
        /// the class runs. The type manager then knows the Vcs data object types that the scans
        /// create.
        /// </summary>
        static SdkScanTests()
        {
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
        }

        private const string VcsProgId = "GCA.VIP.DeviceProxy";

        /// <summary>
        /// Accepts a device only when its type id is among those passed to the constructor. An
        /// empty list accepts nothing.
        /// </summary>
        private class TypeFilter : IDeviceDataPredicate
        {
            private readonly int[] accepted;
            public TypeFilter(params int[] accepted) { this.accepted = accepted; }
            public bool Accepted(IDeviceData deviceData) { return accepted.Contains(deviceData.DeviceTypeId); }
        }

        /// <summary>
        /// The MAC is built from the address's last character, so an address ending in 10 gets a
        /// MAC ending in :0. The type is an int cast to the enum, which lets tests use ids that
        /// have no named member.
        /// </summary>
        private static DeviceInfo Device(string address, int type, DeviceSubtypeEnum subType, string progId = VcsProgId)
        {
            return new DeviceInfo { IPAddress = address, Name = "", Type = (DeviceTypeEnum)type, SubType = subType, ProgID = progId, MacAddress = "00:07:5f:00:00:" + address.Substring(address.Length - 1) };
        }

        /// <summary>
        /// Counts down from expected on each report, and Wait fails the test after five seconds if
        /// fewer arrived. The lock guards the list against reports raised concurrently. The pause
        /// after the wait gives later reports time to reach the list before the caller checks its
        /// count.
        /// </summary>
        private static List<ICreatable> Scan(SDKScan scan, string filter, int expected)
        {
            var found = new List<ICreatable>();
            using (var all = new CountdownEvent(expected))
            {
                scan.DeviceDetectedEvent += d => { lock (found) found.Add(d); all.Signal(); };
                scan.Scan(filter);
                Assert.True(all.Wait(5000));
            }
            Thread.Sleep(200);
            return found;
        }

        [Fact]
        public void Scan_finds_the_vcs_devices_the_sdk_answers_and_creates_their_data_objects()
        {
            StandInDevices.Clear();
            StandInDevices.Add(Device("127.0.0.1", 0x102, DeviceSubtypeEnum.ENCODER));
            StandInDevices.Add(Device("127.0.0.2", 0x103, DeviceSubtypeEnum.DECODER));
            StandInDevices.Add(Device("127.0.0.3", 0x102, DeviceSubtypeEnum.ENCODER, "Other.Proxy"));
            StandInDevices.Add(Device("127.0.0.4", (int)DeviceTypeEnum.RECORDING_STATION, DeviceSubtypeEnum.NVR));
            StandInDevices.Add(Device("127.0.0.5", 0x104, DeviceSubtypeEnum.ENCODER));

            // Only type 0x102 passes the filter. The two expected reports are the encoder of that
            // type and the decoder. The device with another ProgID, the recording station and the
            // type 0x104 device are not reported.
            var found = Scan(new SDKScan(new TypeFilter(0x102), null), "", 2);

            Assert.Equal(2, found.Count);
            // Create turns each report into its data object: the encoder carries one camera, and
            // the decoder has one decoder channel.
            var encoder = (VcsEncoderDeviceDataObject)found.Single(d => d is VcsEncoderDevice).Create();
            Assert.Equal("127.0.0.1", encoder.NetworkAddress);
            Assert.Equal(0x102, encoder.DeviceType);
            Assert.Single(encoder.Cameras);
            var decoder = (VcsDecoderDeviceDataObject)found.Single(d => d is VcsDecoderDevice).Create();
            Assert.Equal("127.0.0.2", decoder.NetworkAddress);
            Assert.Equal(1, decoder.DecoderChannels.Count);
            StandInDevices.Clear();
        }

        [Fact]
        public void A_decoder_the_filter_accepts_is_reported_as_encoder_and_decoder_and_the_address_filter_holds()
        {
            StandInDevices.Clear();
            StandInDevices.Add(Device("127.0.0.6", 0x103, DeviceSubtypeEnum.DECODER));
            StandInDevices.Add(Device("127.0.0.7", 0x103, DeviceSubtypeEnum.DECODER));

            // The filter now accepts the decoders' type, and the address string narrows the scan
            // to the second decoder. That device is expected twice, once as encoder and once as
            // decoder.
            var found = Scan(new SDKScan(new TypeFilter(0x103), null), "127.0.0.7", 2);

            Assert.Equal(new[] { "127.0.0.7", "127.0.0.7" }, found.Cast<VcsDevice>().Select(d => d.NetworkAddress));
            Assert.Contains(found, d => d is VcsEncoderDevice);
            Assert.Contains(found, d => d is VcsDecoderDevice);
            StandInDevices.Clear();
        }

        [Fact]
        public void Initial_scan_reports_the_device_on_the_default_address_on_each_scan_and_holds_back_a_lone_one_elsewhere()
        {
            StandInDevices.Clear();
            StandInDevices.Add(Device("127.0.0.10", 0x102, DeviceSubtypeEnum.ENCODER));
            StandInDevices.Add(Device("127.0.0.8", 0x102, DeviceSubtypeEnum.ENCODER));
            var found = new List<string>();
            // The constructor's address is the default one. Only the device there is expected,
            // once per Scan call, while the device elsewhere is held back.
            var scan = new InitialDeviceScan("127.0.0.10");
            scan.NewDeviceDetected += d => found.Add(d.NetworkAddress + " " + d.MacAddress);

            scan.Scan();
            scan.Scan();

            // Its MAC ends in :0 because Device takes the last character of an address ending in
            // 10.
            Assert.Equal(new[] { "127.0.0.10 00:07:5f:00:00:0", "127.0.0.10 00:07:5f:00:00:0" }, found);
            StandInDevices.Clear();
        }
    }
}
