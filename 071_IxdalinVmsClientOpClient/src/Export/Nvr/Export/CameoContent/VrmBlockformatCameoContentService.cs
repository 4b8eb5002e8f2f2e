/*
 * Decides whether a displayable gets VRM blockformat playback content, and builds that content.
 * WorksWith takes the camera from the displayable and looks up its recorder through the inherited
 * device configuration service. It accepts the displayable only when that recorder's device type
 * is VrmVsmVrsN. CreateContent then wraps the displayable using the inherited playback mode and
 * image provider factory.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Client.OpClient.Nvr.Content;
using Ixdalin.Vms.Client.OpClient.Nvr.Export.Content;
using Ixdalin.Vms.Shared.BvipArchiveAccess;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ICameoDisplayable = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables.ICameoDisplayable;

namespace Ixdalin.Vms.Client.OpClient.Export.Nvr.Export.CameoContent
{
    internal class VrmBlockformatCameoContentService : VrmPlaybackCameoContentService
    {
        internal VrmBlockformatCameoContentService(
            IDeviceConfigurationService deviceConfigurationService,
            IDisplayNameProviderService nameProviderService,
            IArchiveFactory archiveFactory,
            IPlaybackMode playbackMode,
            ICameoContentImageProviderFactory cameoContentImageProviderFactory)
            : base(
                deviceConfigurationService,
                nameProviderService,
                archiveFactory,
                playbackMode,
                cameoContentImageProviderFactory)
        {
        }

        public override bool WorksWith(ICameoDisplayable displayable)
        {
            // A displayable that holds no camera cannot be matched to a recorder, so it is
            // rejected at once.
            ICamera deviceCamera = displayable.Extract<ICamera>();
            if (deviceCamera == null)
            {
                return false;
            }

            IRecorder recorder = this.deviceConfigurationService.GetRecorder(deviceCamera);
            // A camera with no configured recorder is rejected instead of failing on the type
            // lookup below.
            if (recorder == null)
            {
                return false;
            }

            RecorderDeviceType recorderDeviceType = recorder.Type.RecorderDeviceType;
            // Every other recorder type returns false.
            return recorderDeviceType == RecorderDeviceType.VrmVsmVrsN;
        }

        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            // This does not repeat the WorksWith check, so any displayable passed here is wrapped.
            return new VrmBlockformatPlaybackCameoContent(this.playbackMode, this.cameoContentImageProviderFactory, displayable);
        }
    }
}
