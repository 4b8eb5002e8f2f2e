/*
 * Holds one scanned device: its device data, category, type name and a dictionary of extra values
 * keyed by DeviceProperty.
 */
using Ixdalin.Cctv.VideoApi.Device;
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    public class ScannedDeviceData
    {
        #region Properties

        public IDeviceData DeviceData { get; set; }

        public DeviceCategory Category { get; set; }

        public string DeviceType { get; set; }

        public IDictionary<DeviceProperty, object> AdditionalData { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// No argument is checked. The dictionary reference is kept as passed, so later changes
        /// made through the caller's reference show up here.
        /// </summary>
        public ScannedDeviceData(IDeviceData deviceData, DeviceCategory category, string deviceType, IDictionary<DeviceProperty, object> additionalData)
        {
            DeviceData = deviceData;
            Category = category;
            DeviceType = deviceType;
            AdditionalData = additionalData;
        }

        #endregion
    }
}
