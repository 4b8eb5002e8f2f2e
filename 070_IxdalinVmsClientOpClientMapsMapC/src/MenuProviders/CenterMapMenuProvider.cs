/*
 * Offers a "show on map" submenu for device objects in another context menu, and on click centres
 * and blinks that device's hotspot on the selected map. Menu filters the tag by type and requires
 * a selected map. The click handler reads the selected map again, finds the hotspot for the
 * object's id and loads it through the object broker. It then centres the hotspot and runs a
 * four-second blink effect. A missing map, a missing hotspot or a hidden hotspot is reported in a
 * message box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.UnifiedCameoContent;
using Ixdalin.Vms.Shared.Maps.Hotspots;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Dibos;
using ObjectRepository.Packages.Maps;
using ObjectRepository.Packages.MultisiteServer;
using DataObject = ObjectRepository.DataObject;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal sealed class CenterMapMenuProvider : MenuProviderBase
    {
        private readonly IObjectBroker broker;
        private readonly SelectedMapCameoContentService selectedMapCameoContentService;

        public CenterMapMenuProvider(IObjectBroker broker, SelectedMapCameoContentService selectedMapCameoContentService)
        {
            this.broker = broker;
            this.selectedMapCameoContentService = selectedMapCameoContentService;
        }

        public override Menu Menu(object tag)
        {
            // Accepts only core or server data objects, excluding DiBos export cameras. Any other
            // tag, or null, gives no menu.
            if (tag == null || (!(tag is CoreDataObject) && !(tag is ServerDataObject)) || (tag is DiBosExportCameraDataObject))
            {
                return null;
            }

            var mapView = selectedMapCameoContentService.SelectedMapCameoContent;

            if (mapView == null)
            {
                return null;
            }

            var dataObject = (DataObject)tag;

            var menu = new ContextMenu();

            // The parent item uses MergeItems, so when menus are merged its submenu joins existing
            // items at the same position. It uses merge order -5.
            var showMenuItem = CreateMenuItem(Resources.IDS_SHOW, -5);
            showMenuItem.MergeType = MenuMerge.MergeItems;

            var showOnMapItem = CreateMenuItem(Resources.IDS_SHOWDEVICE_MESSAGEBOX, -5, () => CenterDataObjectOnMap(dataObject));
            showOnMapItem.Enabled = true;

            menu.MenuItems.Add(showMenuItem);
            showMenuItem.MenuItems.Add(showOnMapItem);
            return menu;
        }

        private void CenterDataObjectOnMap(DataObject dataObject)
        {
            if (dataObject == null)
            {
                return;
            }

            // The selected map is read again at click time, since it may have changed after the
            // menu was built.
            var mapView = selectedMapCameoContentService.SelectedMapCameoContent;
            if (mapView == null)
            {
                MessageBox.Show(Resources.IDS_NO_MAP_SELECTED);
                return;
            }

            var hotspotId = mapView.FindHotspot(dataObject.DataObjectId);
            if (hotspotId == InstanceId.Empty)
            {
                MessageBox.Show(Resources.IDS_DEVICE_NOT_ONMAP_MESSAGEBOX);
                return;
            }

            // A hotspot id that does not resolve to a HotspotDataItem ends the action without any
            // message.
            var hotspotDataItem = broker.GetObjectById(hotspotId.ObjectId, hotspotId.ServerId) as HotspotDataItem;
            if (hotspotDataItem == null)
            {
                return;
            }

            // A hidden hotspot only triggers a warning; centring and blinking still run.
            if (hotspotDataItem.Visible == false)
            {
                MessageBox.Show(Resources.IDS_DEVICE_NOT_VISIBLE_MESSAGEBOX);
            }

            var hotspotBlinkColor = GuiHost.Application.Appearance["MapHotspotBlinkBackground"];
            // The appearance colour is a System.Drawing colour, so it is converted channel by
            // channel into the WPF colour that the blink effect takes.
            var mediaHotspotBlinkColor = System.Windows.Media.Color.FromArgb(hotspotBlinkColor.A, hotspotBlinkColor.R, hotspotBlinkColor.G, hotspotBlinkColor.B);
            mapView.HotspotController.CenterHotspot(hotspotId);
            mapView.HotspotController.BlinkHotspot(hotspotId, new Effect(new TimeSpan(0, 0, 4), 1, mediaHotspotBlinkColor, EffectType.Blink, EffectPurpose.NonPersistent));
        }
    }
}
