using System.Collections.Generic;

namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>
    /// A video device as a network scan or the configuration describes it.
    /// </summary>
    public interface IDeviceData
    {
        string DisplayName { get; }

        string Description { get; }

        string IpAddress { get; }

        string MacAddress { get; }

        /// <summary>The numeric device type id the device reports.</summary>
        int DeviceTypeId { get; }

        /// <summary>The device type name.</summary>
        string DeviceType { get; }

        /// <summary>The id of the device driver (programmatic id) that serves the device.</summary>
        string ProgId { get; }

        /// <summary>What the device does with streams.</summary>
        StreamProcessingType ProcessingType { get; }

        /// <summary>The address to connect to, "protocol://host[:port]".</summary>
        string Url { get; }

        /// <summary>Every address the device can be reached at.</summary>
        IEnumerable<string> AllUrls { get; }

        bool SupportsHttps { get; set; }

        bool SupportsAudio { get; }

        /// <summary>The device's raw answer to the network scan.</summary>
        string NetworkScanResponseDetails { get; }
    }
}
