/*
 * Builds the live-view pieces for DIBOS cameras. CreateContent makes an empty
 * DibosLiveCameoContent, CreateStream resolves the displayable to an IDibosCamera and opens a
 * DibosLiveCameoContentStream named by the display name service, and ConnectStream attaches that
 * stream to the content.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ICameoDisplayable = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables.ICameoDisplayable;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    internal class DibosLiveCameoContentService : DibosCameoContentServiceBase
    {
        private readonly IDisplayNameProviderService displayNameProviderService;
        private readonly ICameoContentImageProviderFactory cameoContentImageProviderFactory;

        public DibosLiveCameoContentService(IDisplayNameProviderService displayNameProviderService, ICameoContentImageProviderFactory cameoContentImageProviderFactory)
        {
            this.displayNameProviderService = displayNameProviderService;
            this.cameoContentImageProviderFactory = cameoContentImageProviderFactory;
        }

        public override ICameoContentStream CreateStream(ICameoDisplayable displayable)
        {
            // Returns null when the displayable carries no DIBOS camera, so other device types get
            // no stream from this service.
            IDibosCamera dibosCamera = displayable.Extract<IDibosCamera>();

            if (dibosCamera == null)
                return null;

            string displayName = displayNameProviderService.GetDisplayName(dibosCamera);

            return new DibosLiveCameoContentStream(dibosCamera, displayName);
        }

        /// <summary>
        /// Both casts throw InvalidCastException unless the content and the stream came from this
        /// service's CreateContent and CreateStream.
        /// </summary>
        public override void ConnectStream(ICameoContent content, ICameoContentStream stream)
        {
            ((DibosLiveCameoContent)content).SetStream(((DibosLiveCameoContentStream)stream));
        }

        public override ICameoContent CreateContent(ICameoDisplayable displayable)
        {
            return new DibosLiveCameoContent(cameoContentImageProviderFactory, displayable);
        }
    }
}
