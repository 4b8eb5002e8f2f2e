using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace
{
    /// <summary>
    /// The image panes of a layout (the wiring's "CameoSpaceControlFactory", named by a layout control's Type): a live
    /// cameo space of the given granularity for the monitor the layout is shown on (the control's context), its panes
    /// showing what is put into them through the live content factory.
    /// </summary>
    public class CameoSpaceControlFactory : IControlFactory
    {
        private readonly ICameoContentFactory liveCameoContentFactory;
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;
        private readonly int granularityLevel;

        public CameoSpaceControlFactory(ICameoContentFactory liveCameoContentFactory, ICameoDisplayableProxyFactory cameoDisplayableProxyFactory, int granularityLevel)
        {
            this.liveCameoContentFactory = liveCameoContentFactory;
            this.cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
            this.granularityLevel = granularityLevel;
        }

        public Control Create(object context)
        {
            return new CameoSpacePanel((int)context, granularityLevel, liveCameoContentFactory, cameoDisplayableProxyFactory);
        }
    }
}
