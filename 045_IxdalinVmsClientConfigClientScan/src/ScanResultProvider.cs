/*
 * Runs a device detector and passes each detected device, after filtering, naming, optional
 * augmentation and de-duplication, to a result consumer on the given synchronization context. The
 * constructor wires up the events and starts detection at once. Each detection flows from
 * OnDeviceDetected through OnDeviceAugmented, called either back by the augmentor or directly,
 * into a locked buffer. Only the detection that finds the buffer empty posts a flush, so devices
 * arriving before that flush runs are delivered together. Detection stops when the consumer raises
 * StopScanning or on dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

using log4net;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    internal class ScanResultProvider : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ScanResultProvider));

        /// <summary>
        /// Filled from detection callbacks and emptied on the synchronization context, so every
        /// access is under a lock on the list itself.
        /// </summary>
        private readonly List<ScannedDeviceData> deviceBuffer = new List<ScannedDeviceData>();
        private readonly SynchronizationContext syncContext;
        private readonly IDeviceDetector detector;
        private readonly CategorizedDeviceFilter categorizedDeviceFilter;
        private readonly IDeviceDataAugmentor augmentor;
        private readonly IScanResultConsumer resultConsumer;
        private readonly IDeviceTypeDictionary deviceTypeDictionary;
        private readonly bool isPowerViewerConfiguration;
        private readonly DeviceCategory deviceCategory;
        private readonly Func<IDeviceData, string> displayNameSelector;

        /// <summary>
        /// Keys are (IpAddress, ProgId) pairs; entries are never removed, so a device counts as
        /// scanned for the life of this provider.
        /// </summary>
        private readonly ISet<Tuple<string, string>> scannedDevices = new HashSet<Tuple<string, string>>();
        private bool disposed;

        /// <summary>
        /// Detected is subscribed before Start so that no detection raised during or right after
        /// Start is missed.
        /// </summary>
        public ScanResultProvider(
            IDeviceDetector detector,
            CategorizedDeviceFilter categorizedDeviceFilter,
            IScanResultConsumer resultConsumer,
            SynchronizationContext syncContext,
            IDeviceDataAugmentor augmentor,
            IDeviceTypeDictionary deviceTypeDictionary,
            bool isPowerViewerConfiguration,
            DeviceCategory deviceCategory,
            Func<IDeviceData, string> displayNameSelector)
        {
            this.detector = detector;
            this.categorizedDeviceFilter = categorizedDeviceFilter;
            this.resultConsumer = resultConsumer;
            this.syncContext = syncContext;
            this.augmentor = augmentor;
            this.deviceTypeDictionary = deviceTypeDictionary;
            this.isPowerViewerConfiguration = isPowerViewerConfiguration;
            this.deviceCategory = deviceCategory;
            this.displayNameSelector = displayNameSelector;

            resultConsumer.StopScanning += OnResultConsumerStopScanning;

            var stopWatch = Stopwatch.StartNew();

            this.detector.Detected += OnDeviceDetected;
            this.detector.Start();

            Logger.DebugFormat("started detection in {0} ms", stopWatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Uses the device's IP address as the display name for devices that report a blank one.
        /// </summary>
        public ScanResultProvider(
            IDeviceDetector detector,
            CategorizedDeviceFilter categorizedDeviceFilter,
            IScanResultConsumer resultConsumer,
            SynchronizationContext syncContext,
            IDeviceDataAugmentor augmentor,
            IDeviceTypeDictionary deviceTypeDictionary,
            bool isPowerViewerConfiguration,
            DeviceCategory deviceCategory)
            : this(detector, categorizedDeviceFilter, resultConsumer, syncContext, augmentor, deviceTypeDictionary, isPowerViewerConfiguration, deviceCategory, x => x.IpAddress)
        {
        }

        private void OnResultConsumerStopScanning(object sender, EventArgs eventArgs)
        {
            StopDetector();
        }

        private void OnDeviceDetected(object sender, DeviceDataEventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("detected device: IP={0}, Type={1}, ProgId={2}, Name={3}, Url={4}",
                    e.DeviceData.IpAddress, e.DeviceData.DeviceType, e.DeviceData.ProgId, e.DeviceData.DisplayName, e.DeviceData.Url);
            }

            // A null filter accepts every device.
            if (categorizedDeviceFilter != null && !categorizedDeviceFilter.Accepted(e.DeviceData))
            {
                Logger.DebugFormat("sorted out {0} by categorized Device Filter", e.DeviceData.IpAddress);
                return;
            }
            
            var deviceData = e.DeviceData;
            if (string.IsNullOrWhiteSpace(deviceData.DisplayName))
            {
                // For example, a device with an empty DisplayName is wrapped in a new DeviceData
                // whose name comes from displayNameSelector, by default its IP address.
                deviceData = new DeviceData(deviceData, displayNameSelector(deviceData));
            }            
            
            // The result is a nullable bool: null when there is no augmentor and false when
            // BeginAugment did not start. In both cases the device is processed at once as a
            // success with no additional data.
            var augmentorStarted = augmentor?.BeginAugment(deviceCategory, deviceData, OnDeviceAugmented);
            if (!(augmentorStarted == true))
            {
                OnDeviceAugmented(deviceData, true, null);
            }
        }

        private void OnDeviceAugmented(
            IDeviceData deviceData,
            bool success,
            IDictionary<DeviceProperty, object> additionalData)
        {
            if (!success)
            {
                Logger.DebugFormat("sorted out {0} because augmentation failed", deviceData.IpAddress);
                return;
            }

            // Only devices whose VrmType is present and not None are dropped, and only in the
            // PowerViewer configuration; the stored value must be a VrmType for the cast.
            if (additionalData != null &&
                additionalData.TryGetValue(DeviceProperty.VrmType, out var vrmType) &&
                (VrmType)vrmType != VrmType.None &&
                isPowerViewerConfiguration)
            {
                Logger.DebugFormat("Sorted out {0} because the GARTEVO Viewer does not support secondary VRMs", deviceData.IpAddress);
                return;
            }

            var scanned = false;
            
            // The check and the add share one lock, so when two threads report the same IP and
            // ProgId together only one becomes a new device.
            lock (scannedDevices)
            {
                var key = Tuple.Create(deviceData.IpAddress, deviceData.ProgId);
                if (scannedDevices.Contains(key))
                {
                    Logger.DebugFormat(
                        "Device {0} (ProgId {1}) was already scanned. Just add additional data to existing device",
                        deviceData.IpAddress,
                        deviceData.ProgId);
                    // A repeated device is not added again; its additional data is posted to the
                    // consumer, keyed by IP address only.
                    syncContext.Post(
                        _ =>
                        {
                            AddDataToTarget(deviceData.IpAddress, additionalData);
                        }, null);

                    return;
                }

                scannedDevices.Add(key);
            }

            lock (deviceBuffer)
            {
                // The flush is posted only for the first device put into an empty buffer. For
                // example, if three devices arrive before the posted flush runs, the first posts
                // it and all three are delivered in one Add call.
                scanned = deviceBuffer.Count == 0;
                int variantId = 0;
                // The variant id stays 0 unless the additional data holds a GenericCapabilities
                // under VariantListId.
                if (additionalData!= null && additionalData.TryGetValue(DeviceProperty.VariantListId, out object variantListId))
                {
                    if (variantListId is GenericCapabilities generalCapabilities)
                    {
                        variantId = generalCapabilities.VariantId;
                    }
                }
                // The filter's category, when a filter exists, takes precedence over the
                // configured category.
                var scannedDevice = new ScannedDeviceData(deviceData, categorizedDeviceFilter?.Category ?? deviceCategory, GetDeviceTypeString(deviceData, variantId), additionalData);
                deviceBuffer.Add(scannedDevice);
            }

            if (scanned)
            {
                syncContext.Post(
                    x =>
                    {
                        AddDevicesToTarget();                        
                    }, null);
            }
        }

        private void AddDevicesToTarget()
        {
            lock (deviceBuffer)
            {

                // Add receives the buffer list itself, which is cleared as soon as Add returns;
                // both happen under the lock, so no device can be added between them.
                resultConsumer.Add(deviceBuffer);
                deviceBuffer.Clear();
            }
        }

        private void AddDataToTarget(string address, IDictionary<DeviceProperty, object> additionalData)
        {
            if (additionalData != null)
            {
                resultConsumer.AddDataToDevice(address, additionalData);
            }
        }

        /// <summary>
        /// Tries the type dictionary first using type id, audio support and variant id, and falls
        /// back to the device description when there is no dictionary or no match.
        /// </summary>
        private string GetDeviceTypeString(IDeviceData deviceData, int variantId)
        {
            if (deviceTypeDictionary != null)
            {
                string devicTypeString = deviceTypeDictionary.GetDeviceType(
                    deviceData.DeviceTypeId, 
                    deviceData.SupportsAudio, 
                    variantId, 
                    out bool found);

                if (found)
                {
                    return devicTypeString;
                }
            }

            if (deviceData.ProgId == "GCA.ONVIF.DeviceProxy")
            {
                // Underscores become spaces, and a null description becomes an empty string; the
                // general fallback below can return null.
                return (deviceData.Description ?? string.Empty).Replace('_', ' ');
            }

            return deviceData.Description;
        }

        private void StopDetector()
        {
            // This can run twice, once on StopScanning and again on dispose; the IsDetecting check
            // keeps the second call from calling Stop again.
            if (detector.IsDetecting)
            {
                Logger.Debug("stopping detection");
                detector.Stop();
            }
            else
            {
                Logger.Debug("detector is not detecting; no need to stop it.");
            }

            // The handler is removed in both branches, and removing it again on a second call has
            // no effect.
            detector.Detected -= OnDeviceDetected;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag is set in finally, so even if stopping the detector throws, later
        /// Dispose calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        StopDetector();
                    }
                }
                finally
                {
                    disposed = true;
                }
            }
        }
    }
}
