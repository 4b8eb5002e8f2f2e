/*
 * Finds the map hotspot under the mouse and hands menu building to the current device-type menu
 * provider, passing the object that hotspot links to. Menu runs a chain of checks. The context
 * control must be an ICameo whose content is an IMapCameoContent with a hotspot controller. The
 * click point, converted to client coordinates, must hit a hotspot, and that hotspot must have a
 * linked object. A current menu provider must also exist. If any step fails, Menu returns null and
 * no menu is shown.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Shared.Maps;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal class MapCameoContextMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// Supplies the menu provider that turns a linked object into its menu.
        /// </summary>
        private readonly IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr;

        private MapCameoContextMenuProvider(IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr)
        {
            this.deviceTypeMenuProviderMgr = deviceTypeMenuProviderMgr;
        }

        public Menu Menu(IContext context)
        {
            ICameo cameo = context.Control as ICameo;
            if (cameo == null)
            {
                return null;
            }

            IMapCameoContent mapCameoContent = cameo.Content as IMapCameoContent;
            if (mapCameoContent == null)
            {
                return null;
            }

            IHotspotController hotspotController = mapCameoContent.HotspotController;
            if (hotspotController == null)
            {
                return null;
            }

            // The context point is converted to the cameo's client coordinates before the hit
            // test.
            var mapPoint = cameo.GetPointToClient(context.Point);
            IHotspot underMouseHotspot = hotspotController.GetHotspotFromPoint(mapPoint);
            if (underMouseHotspot == null)
            {
                return null;
            }

            object linkedObject = underMouseHotspot.LinkedObject;
            if (linkedObject == null)
            {
                return null;
            }

            // Read on each call rather than cached, so the provider current at the time of the
            // right-click is used.
            Controls.Toolkit.MenuProvider menuProvider = deviceTypeMenuProviderMgr.CurrentMenuProvider;
            if (menuProvider == null)
            {
                return null;
            }

            return menuProvider.Menu(linkedObject);
        }
    }
}
