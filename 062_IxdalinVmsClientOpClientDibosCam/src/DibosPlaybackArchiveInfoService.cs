/*
 * Supplies archive info for DIBOS archive content. WorksWith accepts only
 * DibosArchiveCameoContent, and ArchiveInfo returns that content's stream IArchiveAdaptor, casting
 * without a check, so it throws for any content WorksWith rejects.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Dvs.Api;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    internal class DibosPlaybackArchiveInfoService : PlaybackArchiveInfoService
    {
        public bool WorksWith(IPlaybackVideoCameoContent content)
        {
            return content is DibosArchiveCameoContent;
        }

        public ArchiveInfo ArchiveInfo(IPlaybackVideoCameoContent content)
        {
            var dibosContent = (DibosArchiveCameoContent)content;
            return dibosContent.DibosStream.IArchiveAdaptor;
        }
    }
}
