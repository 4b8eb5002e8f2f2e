/*
 * Builds the context menu for a map cameo. When the clicked control is a cameo showing
 * map-viewport content and a hotspot lies under the click point, it returns the menu that the
 * current device-type menu provider builds for that hotspot's linked object. Every other case
 * yields null, as does a missing current provider.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.DeviceTypeContextMenuMgr;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    internal class HotspotMenuProvider : IContextMenuProvider
    {
        private readonly IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr;
        private HotspotMenuProvider(IDeviceTypeMenuProviderMgr deviceTypeMenuProviderMgr)
        {
            this.deviceTypeMenuProviderMgr = deviceTypeMenuProviderMgr;
        }

        public Menu Menu(IContext context)
        {
            if (context.Control is ICameo cameo)
            {
                if (cameo.Content is IMapViewportCameoContent mapViewportCameoContent)
                {
                    // GetHotspotLinkedObject treats this point as screen coordinates and converts
                    // it to the cameo's client coordinates.
                    var hotspotLinkedObject = mapViewportCameoContent.GetHotspotLinkedObject(context.Point);
                    if (hotspotLinkedObject != null)
                    {
                        return this.deviceTypeMenuProviderMgr.CurrentMenuProvider?.Menu(hotspotLinkedObject);
                    }
                }
            }

            return null;
        }
    }
}
