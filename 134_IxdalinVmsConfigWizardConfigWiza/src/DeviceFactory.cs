using System;

using Ixdalin.Cctv.VideoApi.Device;

using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;


namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Provides methods to create devices.
    /// </summary>
    /// <remarks>
    /// A device consists of device data and state properties.
    /// </remarks>
    public static class DeviceFactory
    {
        #region Public methods
        /// <summary>
        /// Creates a VRM device with the specified initial data.
        /// </summary>
        /// <param name="ipAddress">IP address of the VRM server.</param>
        /// <param name="displayName">Display name of the VRM server.</param>
        /// <param name="password">Password of the VRM server.</param>
        /// <param name="secureConnection">Determines if a device uses HTTPS secure connection.</param>
        /// <returns>Device with associated device data.</returns>
        public static IDevice CreateVrmDevice(
            string      ipAddress,
            string      displayName,
            string      password,
            bool        secureConnection)
        {
            // The type id is 0 and MAC, prog id and URL are empty because only the address and
            // name are known for a VRM server here; the display name doubles as the description.
            var deviceData = new DeviceData.DeviceData(
                0,
                ScanDeviceTypeEnum.VrmServer,
                string.Empty,
                ipAddress,
                string.Empty,
                displayName,
                displayName,
                StreamProcessingType.Undefined,
                string.Empty,
                false,
                false);

            // Credentials and the HTTPS flag are set on the device, not on the device data, so
            // they travel separately from the descriptor.
            var device = new Device(deviceData)
            {
                Password        = password,
                SecureConnection = secureConnection
            };

            return device;
        }


        /// <summary>
        /// Creates a VRM device with the specified initial data.
        /// </summary>
        /// <param name="ipAddress">IP address of the VRM server.</param>
        /// <param name="displayName">Display name of the VRM server.</param>
        /// <param name="userName">User name of the VRM server.</param>
        /// <param name="password">Password of the VRM server.</param>
        /// <param name="secureConnection">Determines if a device uses HTTPS secure connection.</param>
        /// <returns>Device with associated device data.</returns>
        public static IDevice CreateVrmDevice(
            string      ipAddress, 
            string      displayName,
            string      userName,
            string      password,
            bool        secureConnection)
        {
            // Builds on the overload without a user name, so both produce the same descriptor and
            // only the user name differs.
            IDevice device = CreateVrmDevice(ipAddress, displayName, password, secureConnection);
            device.UserName = userName;

            return device;
        }


        /// <summary>
        /// Creates a device based on a given base device with given new IP address.
        /// </summary>
        /// <param name="baseDevice">Base device (used as template to create a new device).</param>
        /// <param name="newIpAddress">New IP address to be used in created device.</param>
        public static IDevice CreateDevice(IDevice baseDevice, string newIpAddress)
        {
            if (baseDevice == null)
            {
                throw new ArgumentNullException("baseDevice");
            }

            // Every descriptor field and the credentials are copied from the template except the
            // IP address, so the new device keeps type, MAC and capabilities of the base device.
            IDevice device = new Device(new DeviceData.DeviceData(
                baseDevice.DeviceDescriptor.DeviceTypeId,
                baseDevice.DeviceDescriptor.DeviceType,
                baseDevice.DeviceDescriptor.MacAddress,
                newIpAddress,
                baseDevice.DeviceDescriptor.ProgId,
                baseDevice.DeviceDescriptor.DisplayName,
                baseDevice.DeviceDescriptor.Description,
                baseDevice.DeviceDescriptor.ProcessingType,
                baseDevice.DeviceDescriptor.Url,
                baseDevice.DeviceDescriptor.SupportsHttps,
                baseDevice.DeviceDescriptor.SupportsAudio))
            {
                UserName = baseDevice.UserName,
                Password = baseDevice.Password,
                SecureConnection = baseDevice.SecureConnection
            };

            return device;
        }
        #endregion
    }
}
