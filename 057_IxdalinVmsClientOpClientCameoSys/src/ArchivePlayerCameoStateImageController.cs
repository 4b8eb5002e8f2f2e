/*
 * Sets the play status image on any cameo whose content becomes playback video. It listens to the
 * cameo service's content-change event from construction until Dispose removes the handler.
 */
using System;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.Controllers
{
    /// <summary>
    /// Updates playback cameo's state image depending on <see cref="IPlaybackVideoCameoContent"/>.
    /// </summary>
    internal sealed class ArchivePlayerCameoStateImageController : IDisposable
    {
        public ArchivePlayerCameoStateImageController()
        {
            CameoService.CameoService.CameoContentChanged += CameoServiceCameoContentChanged;
        }

        /// <summary>
        /// Only the new content is checked. Other content types leave the status image as it is.
        /// </summary>
        private void CameoServiceCameoContentChanged(ICameo cameo, CameoContent.ICameoContent oldContent)
        {
            if (cameo.Content is IPlaybackVideoCameoContent)
            {
                cameo.StatusImage = Resources.CB_InstantPlaybackPlay;
            }
        }

        public void Dispose()
        {
            CameoService.CameoService.CameoContentChanged -= CameoServiceCameoContentChanged;
        }
    }
}
