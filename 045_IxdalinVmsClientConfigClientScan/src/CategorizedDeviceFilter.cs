using Ixdalin.Cctv.VideoApi.Device;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>
    /// The devices a scan of one category takes: VCS (BVIP) devices that encode for an encoder scan, that decode for a
    /// decoder scan, ONVIF devices for an ONVIF scan, VRMs (type dteSM) for a VRM scan; other categories take any
    /// VCS device.
    /// </summary>
    internal class CategorizedDeviceFilter
    {
        private const string VcsProgId = "GCA.VIP.DeviceProxy";
        private const string OnvifProgId = "GCA.ONVIF.DeviceProxy";

        public CategorizedDeviceFilter(DeviceCategory category)
        {
            Category = category;
        }

        public DeviceCategory Category { get; private set; }

        public bool Accepted(IDeviceData deviceData)
        {
            switch (Category)
            {
                case DeviceCategory.Encoder:
                    return deviceData.ProgId == VcsProgId && deviceData.DeviceType != "dteSM"
                        && (deviceData.ProcessingType == StreamProcessingType.Encoding || deviceData.ProcessingType == StreamProcessingType.EncodingAndDecoding);
                case DeviceCategory.Decoder:
                    return deviceData.ProgId == VcsProgId
                        && (deviceData.ProcessingType == StreamProcessingType.Decoding || deviceData.ProcessingType == StreamProcessingType.EncodingAndDecoding);
                case DeviceCategory.OnvifEncoder:
                    return deviceData.ProgId == OnvifProgId;
                case DeviceCategory.Vrm:
                    return deviceData.DeviceType == "dteSM";
                default:
                    return deviceData.ProgId == VcsProgId;
            }
        }
    }

    /// <summary>The name of a device type by its hardware type id, audio and variant (found false when unknown).</summary>
    internal interface IDeviceTypeDictionary
    {
        string GetDeviceType(int deviceTypeId, bool supportsAudio, int variantId, out bool found);
    }
}
