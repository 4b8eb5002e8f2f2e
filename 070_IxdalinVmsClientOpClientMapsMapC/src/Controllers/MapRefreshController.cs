/*
 * Forces a repaint of every map cameo once the application has started. On Started it walks all
 * live cameo spaces and invalidates each cameo whose content is map content, including its child
 * controls.
 */
using System;
using System.Windows.Forms;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.Controllers
{
    internal class MapRefreshController
    {
        private MapRefreshController(IApplication application)
        {
            application.Started += Application_Started;
        }

        private static void Application_Started(object sender, EventArgs e)
        {
            RefreshCameos();
        }

        private static void RefreshCameos()
        {
            foreach(var cameoSpace in CameoService.GetCameoSpaces<ILiveCameoSpace>())
            {
                foreach (var cameo in cameoSpace.Cameos)
                {
                    // Cameos are cast to Control here, so each map cameo must be a WinForms
                    // control.
                    if (cameo.Content is IMapCameoContent)
                    {
                        ((Control)cameo).Invalidate(true);
                    }
                }
            }
        }
    }
}
