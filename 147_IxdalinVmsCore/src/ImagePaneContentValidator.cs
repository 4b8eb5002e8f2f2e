using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Maps;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Gap fill (from the callers in 090 and 091): which configuration objects an alarm image pane can
    /// show: cameras, maps and documents.
    /// </summary>
    public static class ImagePaneContentValidator
    {
        public static bool IsInAlarmImagePaneSupported(object content)
        {
            return content is CameraDataObject || content is MapDataObject || content is IDocument;
        }
    }
}
