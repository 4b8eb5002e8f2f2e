/*
 * Registers map-viewport content with the cameo system. WorksWith accepts any displayable that
 * carries an IMapViewport, and CreateContent builds a MapViewportCameoContent for it, named after
 * that viewport and using the map-viewport status image. The live content factory, displayable
 * proxy factory, permissions and aspect-ratio option given to the constructor are combined once
 * into a PreviewServices object, which every created content shares. The remaining dependencies
 * are passed through unchanged to each content.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ICameoDisplayable = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables.ICameoDisplayable;
using IActionProviderService = Ixdalin.Vms.Shared.IActionProviderService;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.CameoContent
{
    internal class MapViewportCameoContentService : CameoContentServiceBase
    {
        private readonly IDisplayNameProviderService displayNameProvider;
        private readonly IMapProviderFactory mapProviderFactory;
        private readonly MapDataProvider mapDataProvider;
        private readonly IActionProviderService actionProviderService;
        private readonly PreviewServices previewServices;

        public MapViewportCameoContentService(
            IDisplayNameProviderService displayNameProvider,
            IMapProviderFactory mapProviderFactory,
            MapDataProvider mapDataProvider,
            IActionProviderService actionProviderService,
            ICameoContentFactory liveCameoContentFactory,
            ICameoDisplayableProxyFactory cameoDisplayableProxyFactory,
            IUserPermissions userPermissions,
            IAspectRatioUserOption aspectRatioUserOption)
        {
            this.displayNameProvider = displayNameProvider;
            this.mapProviderFactory = mapProviderFactory;
            this.mapDataProvider = mapDataProvider;
            this.actionProviderService = actionProviderService;
            // A single PreviewServices is built here and passed to each content, rather than one
            // per content.
            this.previewServices = new PreviewServices(
                liveCameoContentFactory,
                cameoDisplayableProxyFactory,
                userPermissions,
                aspectRatioUserOption);
        }

        public override bool WorksWith(ICameoDisplayable displayable)
        {
            return displayable.Extract<IMapViewport>() != null;
        }

        /// <summary>
        /// Expects WorksWith to have returned true; otherwise Extract yields null and the
        /// display-name lookup receives null.
        /// </summary>
        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            return new MapViewportCameoContent(
                this.displayNameProvider.GetDisplayName(displayable.Extract<IMapViewport>()),
                Resources.CB_MapViewport,
                displayable,
                this.mapProviderFactory,
                this.mapDataProvider,
                this.actionProviderService,
                this.previewServices);
        }

        /// <summary>
        /// Does nothing, because map content takes no stream.
        /// </summary>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
        }
    }
}
