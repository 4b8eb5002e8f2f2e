/*
 * Builds the live Video API content for a displayable. The camera is extracted from the
 * displayable and passed, together with the displayable's name, the stream presenter factory, the
 * mouse event service and the digital zoom factory, to VideoApiLiveCameoContent. The factory holds
 * only these shared services, so every content it makes gets the same ones.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.StreamPresentation;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;
using Ixdalin.Vms.Client.OpClient.VideoApi.Live;

namespace Ixdalin.Vms.Client.OpClient.VideoApi
{
    /// <summary>
    /// Makes the Video API contents of a displayable's camera, presented through the stream presenter factory, with
    /// the digital zoom the zoom factory makes for its control.
    /// </summary>
    internal class VideoApiCameoContentFactory
    {
        private readonly IStreamPresenterFactory streamPresenterFactory;
        private readonly ICameoContentMouseEventService cameoContentMouseEventService;
        private readonly IDigitalZoomFactory digitalZoomFactory;

        internal VideoApiCameoContentFactory(IStreamPresenterFactory streamPresenterFactory, ICameoContentMouseEventService cameoContentMouseEventService, IDigitalZoomFactory digitalZoomFactory)
        {
            this.streamPresenterFactory = streamPresenterFactory;
            this.cameoContentMouseEventService = cameoContentMouseEventService;
            this.digitalZoomFactory = digitalZoomFactory;
        }

        internal ICameoContent CreateLive(ICameoDisplayable displayable)
        {
            // The displayable is passed along with its camera and name, so the content keeps its
            // link to the pane's displayable.
            return new VideoApiLiveCameoContent(displayable.Extract<ICamera>(), displayable.DisplayName, streamPresenterFactory, displayable, cameoContentMouseEventService, digitalZoomFactory);
        }
    }
}
