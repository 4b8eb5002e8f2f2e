/*
 * Contract for fetching the global video stream codec settings.
 */
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Vms.CodecSettings
{
    public interface IGlobalVideoCodecSettingsAccessor
    {
        IVideoStreamCodecSettings GetGlobalCodecSettings();
    }
}
