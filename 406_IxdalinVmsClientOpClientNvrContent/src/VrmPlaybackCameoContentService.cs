/*
 * Supplies playback content for cameras whose recorder, according to the device configuration
 * service, is a VRM. WorksWith checks the recorder type, CreateStream makes a VRM archive stream
 * for the camera, and CreateContent makes a DIBOS archive content from the displayable.
 * ConnectStream then joins the two by handing the stream to the content. Both CreateStream and
 * WorksWith start from the camera extracted from the displayable.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Dibos.CameoContent;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Shared.BvipArchiveAccess;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ICameoDisplayable = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables.ICameoDisplayable;

namespace Ixdalin.Vms.Client.OpClient.Nvr.Content
{
    /// <summary>
    /// Playback content service of cameras recorded by a VRM: it works with displayables whose camera a VRM records,
    /// gives them a VRM archive stream (its archive is set once the recorder delivers it) and a DIBOS archive content.
    /// </summary>
    public class VrmPlaybackCameoContentService : CameoContentServiceBase
    {
        protected readonly IDeviceConfigurationService deviceConfigurationService;
        protected readonly IDisplayNameProviderService nameProviderService;
        protected readonly IArchiveFactory archiveFactory;
        protected readonly IPlaybackMode playbackMode;
        protected readonly ICameoContentImageProviderFactory cameoContentImageProviderFactory;

        public VrmPlaybackCameoContentService(
            IDeviceConfigurationService deviceConfigurationService,
            IDisplayNameProviderService nameProviderService,
            IArchiveFactory archiveFactory,
            IPlaybackMode playbackMode,
            ICameoContentImageProviderFactory cameoContentImageProviderFactory)
        {
            this.deviceConfigurationService = deviceConfigurationService;
            this.nameProviderService = nameProviderService;
            this.archiveFactory = archiveFactory;
            this.playbackMode = playbackMode;
            this.cameoContentImageProviderFactory = cameoContentImageProviderFactory;
        }

        public override bool WorksWith(ICameoDisplayable displayable)
        {
            // A displayable without a camera is not handled by this service.
            ICamera camera = displayable.Extract<ICamera>();
            if (camera == null)
            {
                return false;
            }
            // A camera with no recorder, or with a recorder of another type, is left to other
            // services.
            IRecorder recorder = deviceConfigurationService.GetRecorder(camera);
            return recorder != null && recorder.Type.RecorderDeviceType == RecorderDeviceType.Vrm;
        }

        public override ICameoContentStream CreateStream(ICameoDisplayable displayable)
        {
            // Unlike WorksWith, this does not check the recorder type; a displayable without a
            // camera gives null.
            ICamera camera = displayable.Extract<ICamera>();
            if (camera == null)
            {
                return null;
            }
            // The display name is read once, when the stream is created, and the primary recorder
            // is named as the playback source.
            return new VrmArchiveCameoContentStream(camera, nameProviderService.GetDisplayName(camera), PlaybackSourceType.BvipPrimaryRecorder);
        }

        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            // The content is built from the displayable alone; its stream is set later through
            // ConnectStream.
            return new DibosArchiveCameoContent(playbackMode, cameoContentImageProviderFactory, displayable);
        }

        /// <summary>
        /// Casts both arguments, so a content or stream of any other type throws
        /// InvalidCastException.
        /// </summary>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
            ((DibosArchiveCameoContent)content).SetStream((DibosArchiveCameoContentStream)stream);
        }
    }
}
