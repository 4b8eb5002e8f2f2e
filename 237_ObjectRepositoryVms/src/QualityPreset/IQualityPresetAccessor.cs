/*
 * Gets the quality preset list for an encoder; the second overload also takes a camera's data and
 * a stream number.
 */
using Ixdalin.Cctv.DeviceApi.Config;
using ObjectRepository.Vms.Recording;

namespace ObjectRepository.Vms.QualityPreset
{
    public interface IQualityPresetAccessor
    {
        IQualityPresetList GetPresets(IConfigurableEncoder encoder);
        IQualityPresetList GetPresets(IConfigurableEncoder encoder, IVcsCameraData camera, int stream);
    }
}
