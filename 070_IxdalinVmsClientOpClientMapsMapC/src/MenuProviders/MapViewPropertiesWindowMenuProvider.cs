/*
 * Lets the properties window show the object linked to a hotspot on map viewport content.
 * WorksWith and ShowPropertiesWindow both ask the content for the linked object at the context
 * point, which they pass unchanged without converting it to client coordinates.
 */
using System.Drawing;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Client.OpClient.PropertiesWindow;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal sealed class MapViewPropertiesWindowMenuProvider : IPropertiesMenuProvider
    {
        private readonly PropertiesWindowController propertiesWindowController;

        private MapViewPropertiesWindowMenuProvider(PropertiesWindowController propertiesWindowController)
        {
            this.propertiesWindowController = propertiesWindowController;
        }

        public bool WorksWith(IContext context)
        {
            var ccTvContent = context?.Control as ICameo;

            // A null context, or a control that is not a cameo, gives false before the point is
            // used.
            return (ccTvContent != null) && (ExtractSelectedObject(ccTvContent, context.Point) != null);
        }

        public void ShowPropertiesWindow(IContext context)
        {
            var ccTvContent = context?.Control as ICameo;

            if (ccTvContent != null)
            {
                var cameraObject = ExtractSelectedObject(ccTvContent, context.Point);
                if (cameraObject != null)
                {
                    propertiesWindowController.ShowCameraInformation(ccTvContent, cameraObject);
                }
            }
        }

        /// <summary>
        /// Returns null when the cameo's content is not map viewport content or when no object is
        /// linked at the point.
        /// </summary>
        private object ExtractSelectedObject(ICameo cameo, Point point)
        {
            var mapContent = cameo?.Content as IMapViewportCameoContent;

            if (mapContent != null)
            {
                var mapObject = mapContent.GetHotspotLinkedObject(point);
                if (mapObject != null)
                {
                    return mapObject;
                }
            }
            return null;
        }
    }
}
