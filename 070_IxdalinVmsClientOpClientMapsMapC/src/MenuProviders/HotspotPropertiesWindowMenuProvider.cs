/*
 * Lets the properties window show information about the object linked to the hotspot under the
 * pointer on a map cameo. WorksWith and ShowPropertiesWindow run the same lookup. The context
 * point is converted to the cameo's client coordinates, the map content's hotspot controller finds
 * the hotspot there, and that hotspot's linked object is used.
 */
using System.Drawing;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.PropertiesWindow;
using Ixdalin.Vms.Client.Shared.StreamVisualization;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal sealed class HotspotPropertiesWindowMenuProvider : IPropertiesMenuProvider
    {
        private readonly PropertiesWindowController propertiesWindowController;

        private HotspotPropertiesWindowMenuProvider(PropertiesWindowController propertiesWindowController)
        {
            this.propertiesWindowController = propertiesWindowController;
        }

        public bool WorksWith(IContext context)
        {
            var ccTvContent = context?.Control as ICameo;

            // False for a null context, a control that is not a cameo, or no linked object at the
            // point.
            return (ccTvContent != null) && (ExtractSelectedObject(ccTvContent, ccTvContent.GetPointToClient(context.Point)) != null);
        }

        public void ShowPropertiesWindow(IContext context)
        {
            var ccTvContent = context?.Control as ICameo;

            if (ccTvContent != null)
            {
                var cameraObject = ExtractSelectedObject(ccTvContent, ccTvContent.GetPointToClient(context.Point));
                if (cameraObject != null)
                {
                    propertiesWindowController.ShowCameraInformation(ccTvContent, cameraObject);
                }
            }
        }

        /// <summary>
        /// Returns null when the content is not map content or when there is no hotspot controller
        /// or no hotspot at the point. Otherwise it returns the hotspot's LinkedObject, which may
        /// itself be null.
        /// </summary>
        private object ExtractSelectedObject(ICameo cameo, Point point)
        {
            var mapContent = cameo?.Content as IMapCameoContent;

            if (mapContent != null)
            {
                var hotspotController = mapContent.HotspotController;

                var selectedHotspot = hotspotController?.GetHotspotFromPoint(point);
                if (selectedHotspot != null)
                {
                    return selectedHotspot.LinkedObject;
                }
            }
            return null;
        }
    }
}
