using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.StreamPresentation;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.Playback
{
    /// <summary>
    /// The picture of a Video API playback content (the video part of a compound content); no file makes one yet.
    /// </summary>
    internal abstract class VideoApiPlaybackCameoContent : VideoApiCameoContentBase
    {
        protected VideoApiPlaybackCameoContent(ICamera camera, string displayName, IStreamPresenterFactory streamPresenterFactory, ICameoDisplayable displayable, ICameoContentMouseEventService cameoContentMouseEventService, IDigitalZoomFactory digitalZoomFactory)
            : base(camera, displayName, streamPresenterFactory, displayable, cameoContentMouseEventService, digitalZoomFactory)
        {
        }
    }
}
