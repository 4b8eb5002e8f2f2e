namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
    using Ixdalin.Vms.Shared;

    /// <summary>
    /// Does what a chosen object (e.g. a camera double clicked on a map) stands for: shows it in the selected pane.
    /// Nothing happens without a selected pane or for an object a pane cannot show.
    /// </summary>
    public class CameoActionProviderService : IActionProviderService
    {
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;

        public CameoActionProviderService(ICameoDisplayableProxyFactory cameoDisplayableProxyFactory)
        {
            this.cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
        }

        public void PerformAction(object forObject)
        {
            ICameoDisplayable displayable = forObject as ICameoDisplayable
                ?? (forObject is IDisplayable device ? cameoDisplayableProxyFactory.CreateCameoDisplayable(device) : null);
            ICameo selectedCameo = CameoService.SelectedCameo;
            if (displayable != null && selectedCameo != null)
            {
                selectedCameo.Displayable = displayable;
            }
        }
    }
}
