/*
 * Holds the properties of a scanned device, set once through the constructor. Only SupportsHttps
 * and NetworkScanResponseDetails have public setters and are filled after construction.
 */
using System.Collections.Generic;

namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>A device as a scan found it; the copy constructor gives the same device under another display name.</summary>
    public class DeviceData : IDeviceData
    {
        /// <summary>
        /// No argument is checked; nulls are stored as given.
        /// </summary>
        public DeviceData(string ipAddress, int deviceTypeId, string deviceType, string progId, StreamProcessingType processingType,
            string macAddress, string displayName, string description, bool supportsAudio, string url, IEnumerable<string> allUrls)
        {
            IpAddress = ipAddress;
            DeviceTypeId = deviceTypeId;
            DeviceType = deviceType;
            ProgId = progId;
            ProcessingType = processingType;
            MacAddress = macAddress;
            DisplayName = displayName;
            Description = description;
            SupportsAudio = supportsAudio;
            Url = url;
            AllUrls = allUrls;
        }

        /// <summary>
        /// Copies every value of source except DisplayName. The two settable properties are not
        /// constructor parameters, so they are copied after the chained constructor has run.
        /// </summary>
        public DeviceData(IDeviceData source, string displayName)
            : this(source.IpAddress, source.DeviceTypeId, source.DeviceType, source.ProgId, source.ProcessingType, source.MacAddress,
                displayName, source.Description, source.SupportsAudio, source.Url, source.AllUrls)
        {
            SupportsHttps = source.SupportsHttps;
            NetworkScanResponseDetails = source.NetworkScanResponseDetails;
        }

        public string DisplayName { get; private set; }
        public string Description { get; private set; }
        public string IpAddress { get; private set; }
        public string MacAddress { get; private set; }
        public int DeviceTypeId { get; private set; }
        public string DeviceType { get; private set; }
        public string ProgId { get; private set; }
        public StreamProcessingType ProcessingType { get; private set; }
        public string Url { get; private set; }
        /// <summary>
        /// Kept as the IEnumerable the caller passed, not as a copy, so a lazy sequence is
        /// enumerated anew on each read and a copied DeviceData shares it with its source.
        /// </summary>
        public IEnumerable<string> AllUrls { get; private set; }
        public bool SupportsHttps { get; set; }
        public bool SupportsAudio { get; private set; }
        public string NetworkScanResponseDetails { get; set; }
    }
}
