/*
 * Builds the context menu for a device hotspot on a map content display by handing the hotspot's
 * linked object to the current device-type menu provider.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.UnifiedCameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal class MapContentDisplayContextMenuProvider : IContextMenuProvider
    {
        private readonly IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr;

        private MapContentDisplayContextMenuProvider(IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr)
        {
            this.deviceTypeMenuProviderMgr = deviceTypeMenuProviderMgr;
        }

        /// <summary>
        /// Every step that finds nothing returns null, meaning no menu. The control must be a
        /// ContentDisplay holding map content with a hotspot controller, a hotspot must lie at the
        /// point converted to client coordinates, and that hotspot must link an object. The
        /// provider is read from the manager on every call, so the menu comes from whichever
        /// provider is current at that moment.
        /// </summary>
        public Menu Menu(IContext context)
        {
            var mapContentDisplay = context.Control as ContentDisplay;
            if (mapContentDisplay == null)
            {
                return null;
            }
            var mapCameoContent = mapContentDisplay.CameoContent as IMapCameoContent;
            if (mapCameoContent == null)
            {
                return null;
            }

            var hotspotController = mapCameoContent.HotspotController;
            if(hotspotController == null)
            {
                return null;
            }

            var hotspot = hotspotController.GetHotspotFromPoint(mapContentDisplay.GetPointToClient(context.Point));
            if (hotspot == null)
            {
                return null;
            }

            var tag = hotspot.LinkedObject;
            if (tag == null)
            {
                return null;
            }
            var provider = deviceTypeMenuProviderMgr.CurrentMenuProvider;
            if (provider == null)
            {
                return null;
            }
            return provider.Menu(tag);
        }
    }
}
