/*
 * Checks that the scan result provider passes detector events through a device filter and a VRM
 * augmentor to its consumer, listing each address only once. The detector raises Detected
 * synchronously, and the inline context runs posted callbacks at once. The consumer records both
 * the devices added and the data merged into devices already listed. As a result, every assertion
 * can run as soon as the provider has been disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation;
using Xunit;

namespace Ixdalin.Tests.ConfigClientScanWizard
{
    /// <summary>The scan engine's result provider, on a detector that reports what the test gives it.</summary>
    public class ScanResultProviderTests
    {
        [Fact]
        public void A_device_reported_again_is_listed_once_with_its_new_data_merged_and_an_unreadable_vrm_is_dropped()
        {
            var detector = new Detector();
            var consumer = new Consumer();
            var augmentor = new MultiDeviceDataAugmentor(new IDeviceDataAugmentor[] { new VrmDataAugmentor() });
            // With InlineContext every Post runs on the calling thread, so each Report below has
            // reached the consumer before the next line runs.
            using (new ScanResultProvider(detector, new CategorizedDeviceFilter(DeviceCategory.Vrm), consumer, new InlineContext(), augmentor, null, false, DeviceCategory.Vrm))
            {
                // The assertions expect this first report to be listed as a Master VRM, with the
                // version 4.12 built from serialNumber 0412.
                detector.Report(Vrm("192.0.2.31", "<root><device><managedRecordingInstance>1</managedRecordingInstance><serialNumber>0412</serialNumber><submodelType>3</submodelType></device></root>"));
                // This is the same address again. Instead of adding a second entry, the provider
                // hands the new properties (here a Slave type) to AddDataToDevice.
                detector.Report(Vrm("192.0.2.31", "<root><device><managedRecordingInstance>2</managedRecordingInstance><serialNumber>0412</serialNumber><submodelType>3</submodelType></device></root>"));
                // These details hold an empty device element, so nothing for this VRM ever reaches
                // the consumer: Added and Merged each end with one entry.
                detector.Report(Vrm("192.0.2.32", "<root><device /></root>"));
            }

            var listed = consumer.Added.Single();
            Assert.Equal("192.0.2.31", listed.DeviceData.IpAddress);
            Assert.Equal(VrmType.Master, listed.AdditionalData[DeviceProperty.Vrm_Type]);
            Assert.Equal(new Version(4, 12), listed.AdditionalData[DeviceProperty.InternalSoftWareVersion]);
            var merged = consumer.Merged.Single();
            Assert.Equal("192.0.2.31", merged.Item1);
            Assert.Equal(VrmType.Slave, merged.Item2[DeviceProperty.Vrm_Type]);
        }

        /// <summary>
        /// Builds a VRM result whose NetworkScanResponseDetails holds the XML the augmentor reads.
        /// Every other constructor argument is the same on every call, apart from the address-based
        /// URLs.
        /// </summary>
        private static IDeviceData Vrm(string address, string details)
        {
            return new DeviceData(address, 0, "dteSM", "GCA.VIP.DeviceProxy", StreamProcessingType.Stream, string.Empty, "VRM", string.Empty, false, "https://" + address, new[] { "https://" + address })
            {
                NetworkScanResponseDetails = details
            };
        }

        /// <summary>
        /// Start and Stop only flip IsDetecting; devices are reported only when the test calls
        /// Report.
        /// </summary>
        private sealed class Detector : IDeviceDetector
        {
            public event EventHandler<DeviceDataEventArgs> Detected;

            public bool IsDetecting { get; private set; }

            public void Start()
            {
                IsDetecting = true;
            }

            public void Stop()
            {
                IsDetecting = false;
            }

            public void Report(IDeviceData device)
            {
                Detected?.Invoke(this, new DeviceDataEventArgs(device));
            }
        }

        /// <summary>
        /// Records every call so the assertions can inspect them. It never raises StopScanning.
        /// </summary>
        private sealed class Consumer : IScanResultConsumer
        {
            public event EventHandler StopScanning;

            public List<ScannedDeviceData> Added { get; } = new List<ScannedDeviceData>();

            public List<Tuple<string, IDictionary<DeviceProperty, object>>> Merged { get; } = new List<Tuple<string, IDictionary<DeviceProperty, object>>>();

            public void Add(IEnumerable<ScannedDeviceData> devices)
            {
                Added.AddRange(devices);
            }

            public void AddDataToDevice(string networkAddress, IDictionary<DeviceProperty, object> additionalData)
            {
                Merged.Add(Tuple.Create(networkAddress, additionalData));
            }
        }

        /// <summary>
        /// Runs each posted callback synchronously on the thread that posts it.
        /// </summary>
        private sealed class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                d(state);
            }
        }
    }
}
