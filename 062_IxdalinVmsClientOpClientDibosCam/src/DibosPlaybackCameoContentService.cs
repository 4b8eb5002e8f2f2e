/*
 * Builds the playback-view pieces for DIBOS cameras in the same three steps as the live service.
 * CreateContent makes a DibosArchiveCameoContent bound to the injected playback mode, CreateStream
 * opens a DibosArchiveCameoContentStream for the displayable's IDibosCamera, and ConnectStream
 * attaches that stream to the content.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ICameoDisplayable = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables.ICameoDisplayable;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    internal class DibosPlaybackCameoContentService : DibosCameoContentServiceBase
    {
        private readonly IPlaybackMode playbackMode;
        private readonly IDisplayNameProviderService displayNameProviderService;
        private readonly ICameoContentImageProviderFactory cameoContentImageProviderFactory;

        public DibosPlaybackCameoContentService(IPlaybackMode playbackMode, IDisplayNameProviderService displayNameProviderService, ICameoContentImageProviderFactory cameoContentImageProviderFactory)
        {
            this.playbackMode = playbackMode;
            this.cameoContentImageProviderFactory = cameoContentImageProviderFactory;
            this.displayNameProviderService = displayNameProviderService;
        }

        public override ICameoContentStream CreateStream(ICameoDisplayable displayable)
        {
            IDibosCamera camera = displayable.Extract<IDibosCamera>();

            // A displayable without a DIBOS camera yields no stream.
            if (camera == null)
                return null;

            string displayName = displayNameProviderService.GetDisplayName(camera);

            // Every stream this service creates uses PlaybackSourceType.PlaybackLocal as its
            // source type.
            return new DibosArchiveCameoContentStream(camera, displayName, PlaybackSourceType.PlaybackLocal);
        }

        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            DibosArchiveCameoContent content = new DibosArchiveCameoContent(playbackMode, cameoContentImageProviderFactory, displayable);
            return content;
        }

        /// <summary>
        /// The casts throw InvalidCastException for content or streams that were not created by
        /// this service.
        /// </summary>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
            ((DibosArchiveCameoContent)content).SetStream(((DibosArchiveCameoContentStream)stream));
        }
    }
}
