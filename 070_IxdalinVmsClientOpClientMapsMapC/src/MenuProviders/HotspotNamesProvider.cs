/*
 * Adds a checkable "show names" item to the map context menu when the pointer is over an empty
 * part of the map. The item toggles whether the hotspot controller draws hotspot texts.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.UnifiedCameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Shared.Maps;
using ObjectRepository.Packages.MultisiteServer;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal sealed class HotspotNamesProvider : IContextMenuProvider
    {
        /// <summary>
        /// Overwritten by each Menu call and read only within that call.
        /// </summary>
        private IMapCameoContent mapCameoContent;

        public HotspotNamesProvider()
        {
        }

        public Menu Menu(IContext context)
        {
            ICameoContent cameoContent;
            Point mapPointerPosition;
            ICameo cameo;
            if (ContextMenuHelper.TryExtractCameoContent(context, out cameoContent, out cameo, out mapPointerPosition) == false)
            {
                return null;
            }

            mapCameoContent = cameoContent as IMapCameoContent;
            InstanceId instanceId;
            // Any object found at the pointer suppresses this item, as does content that is not
            // map content.
            if ((mapCameoContent == null) || mapCameoContent.TryGetObjectAtPosition(mapPointerPosition, out instanceId))
            {
                return null;
            }

            IHotspotController hotspotController = mapCameoContent.HotspotController;
            if (hotspotController == null)
            {
                return null;
            }

            var menu = new ContextMenu();

            // The lambda captures this call's controller and flips its current TextsEnabled value
            // on click. Checked shows the state as it was when the menu was built.
            var menuItem = new MenuItem(Resources.IDS_SHOW_NAMES, (sender, args) => { hotspotController.TextsEnabled = !hotspotController.TextsEnabled; })
            {
                MergeOrder = -3,
                Checked = hotspotController.TextsEnabled,
                Enabled = true
            };
            menu.MenuItems.Add(menuItem);

            return menu;
        }
    }
}
