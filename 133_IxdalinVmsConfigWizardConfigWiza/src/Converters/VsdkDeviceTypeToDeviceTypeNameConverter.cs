using System.Collections.Generic;
using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Converters
{
    /// <summary>
    /// The converter for the VsdkDeviceTypeName to DeviceTypeName.
    /// </summary>
    public sealed class VsdkDeviceTypeToDeviceTypeNameConverter
    {
        #region Private members

        /// <summary>
        /// This field is static, so the first instance's translator fills the table for every
        /// instance.
        /// </summary>
        private static Dictionary<string, DeviceTypeData> deviceDataTypes;
        private IDeviceTypeDataTranslator deviceTypeDataTranslator;

        private Dictionary<string, DeviceTypeData> DeviceDataTypes
        {
            get
            {
                // The table is built lazily on first use. The check-then-assign is not locked.
                InitializeDeviceTypes();
                return deviceDataTypes;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VsdkDeviceTypeToDeviceTypeNameConverter"/> class.
        /// </summary>
        /// <param name="deviceTypeDataTranslator">The device type data translator.</param>
        public VsdkDeviceTypeToDeviceTypeNameConverter(IDeviceTypeDataTranslator deviceTypeDataTranslator)
        {
            this.deviceTypeDataTranslator = deviceTypeDataTranslator;
        }

        #endregion

        /// <summary>
        /// Converts a vsdkDeviceTypeName to cameraDeviceTypeName...
        /// </summary>
        /// <param name="vsdkDeviceTypeName">Name of the VSDK device type.</param>
        /// <returns>Returns for vsdkDeviceType DINION_5000_PAL... the CameraDeviceTypeName with the value DINION Dual</returns>
        public string Convert(string vsdkDeviceTypeName)
        {
            if (!string.IsNullOrEmpty(vsdkDeviceTypeName) &&
                DeviceDataTypes.ContainsKey(vsdkDeviceTypeName) &&
                DeviceDataTypes[vsdkDeviceTypeName].DeviceType == vsdkDeviceTypeName)
            {
                return deviceDataTypes[vsdkDeviceTypeName].Description;
            }

            // Unknown, null or empty names come back unchanged.
            return vsdkDeviceTypeName;
        }

        /// <summary>
        /// This method initializes all camera model types from the device type data translator.
        /// </summary>
        private void InitializeDeviceTypes()
        {
            // Once built, the table is never rebuilt, even if a different translator is passed
            // later.
            if (deviceDataTypes != null) return;

            var allVsdkDeviceTypes = deviceTypeDataTranslator.GetAllData();

            deviceDataTypes = new Dictionary<string, DeviceTypeData>();
            foreach (var vsdkDeviceType in allVsdkDeviceTypes)
            {
                // For duplicate device types, the first entry is kept and later ones are ignored.
                if (!deviceDataTypes.ContainsKey(vsdkDeviceType.DeviceType))
                {
                    deviceDataTypes.Add(vsdkDeviceType.DeviceType, vsdkDeviceType);
                }
            }
        }
    }
}
