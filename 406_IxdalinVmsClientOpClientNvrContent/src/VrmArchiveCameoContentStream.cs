using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Dibos.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.Nvr.Content
{
    /// <summary>
    /// Archive stream of a VRM camera ("VRM playback new design"): it starts without an archive, which is set
    /// (SetVrmArchiveAvailable) or refused (SetVrmArchiveNotAvailable) once the recorder answers.
    /// </summary>
    public class VrmArchiveCameoContentStream : DibosArchiveCameoContentStream
    {
        public VrmArchiveCameoContentStream(ICamera camera, string cameraName, PlaybackSourceType playbackSourceType)
            : base(camera, cameraName, playbackSourceType)
        {
        }
    }
}
