/*
 * Wizard-side device model. Device pairs a read-only descriptor with credentials, connection and
 * authentication state, and capabilities, which the wizard fills in later. DeviceData is the
 * descriptor built from what a scan found or the user entered. Apart from SupportsHttps, all of
 * its values are fixed at construction.
 */
using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData
{
    /// <summary>A device of the wizard on its descriptor; its credentials are set apart from the descriptor.</summary>
    public class Device : IDevice
    {
        /// <summary>
        /// The descriptor is stored as given, so a null is not rejected here.
        /// </summary>
        public Device(IDeviceData deviceData)
        {
            DeviceDescriptor = deviceData;
        }

        /// <summary>
        /// Fixed for the device's lifetime, while the mutable settings below live on the device.
        /// </summary>
        public IDeviceData DeviceDescriptor { get; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool SecureConnection { get; set; }

        /// <summary>
        /// Starts at the enum's default until the wizard sets it.
        /// </summary>
        public AuthenticationState Authenticated { get; set; }

        public bool HasSystemUserName { get; set; }

        public int VideoInputs { get; set; }

        /// <summary>
        /// Null until the wizard sets it.
        /// </summary>
        public Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.GenericCapabilities Capabilities { get; set; }
    }

    /// <summary>What the wizard knows of a device it found or was given (type, addresses, driver, names).</summary>
    public class DeviceData : IDeviceData
    {
        /// <summary>
        /// The constructor copies every argument as given, with no checks or normalising.
        /// </summary>
        public DeviceData(int deviceTypeId, string deviceType, string macAddress, string ipAddress, string progId, string displayName, string description, StreamProcessingType processingType, string url, bool supportsHttps, bool supportsAudio)
        {
            DeviceTypeId = deviceTypeId;
            DeviceType = deviceType;
            MacAddress = macAddress;
            IpAddress = ipAddress;
            ProgId = progId;
            DisplayName = displayName;
            Description = description;
            ProcessingType = processingType;
            Url = url;
            SupportsHttps = supportsHttps;
            SupportsAudio = supportsAudio;
        }

        public string DisplayName { get; }

        public string Description { get; }

        public string IpAddress { get; }

        public string MacAddress { get; }

        public int DeviceTypeId { get; }

        public string DeviceType { get; }

        public string ProgId { get; }

        public StreamProcessingType ProcessingType { get; }

        public string Url { get; }

        /// <summary>
        /// Always a one-element array holding Url, even when Url is null or empty.
        /// </summary>
        public IEnumerable<string> AllUrls => new[] { Url };

        /// <summary>
        /// The only settable descriptor value, so HTTPS support can be corrected after
        /// construction.
        /// </summary>
        public bool SupportsHttps { get; set; }

        public bool SupportsAudio { get; }

        /// <summary>
        /// Always empty for descriptors of this type.
        /// </summary>
        public string NetworkScanResponseDetails => string.Empty;
    }
}
