/*
 * Playback content for VRM blockformat recordings that reuses the Dibos archive content. It adds a
 * constructor that also sets IsHidden, and it disposes the Dibos stream when the content is
 * released.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Dibos.CameoContent;
using Ixdalin.Vms.Client.OpClient.ImageService;

namespace Ixdalin.Vms.Client.OpClient.Nvr.Export.Content
{
    internal class VrmBlockformatPlaybackCameoContent : DibosArchiveCameoContent
    {
        public VrmBlockformatPlaybackCameoContent(IPlaybackMode playbackMode, ICameoContentImageProviderFactory cameoContentImageProviderFactory, ICameoDisplayable cameoDisplayable)
            : base(playbackMode, cameoContentImageProviderFactory, cameoDisplayable)
        {
        }

        public VrmBlockformatPlaybackCameoContent(IPlaybackMode playbackMode, bool isHidden, ICameoContentImageProviderFactory cameoContentImageProviderFactory, ICameoDisplayable cameoDisplayable)
            : base(playbackMode, cameoContentImageProviderFactory, cameoDisplayable)
        {
            this.IsHidden = isHidden;
        }

        protected override void ReleaseContentCore()
        {
            base.ReleaseContentCore();
            // The base release runs first, and the stream is then disposed only when one is set.
            if (this.DibosStream != null)
            {
                this.DibosStream.Dispose();
            }
        }
    }
}
