/*
 * Offers a Show whole map entry that resets the map zoom. The entry appears only when the
 * right-click lands on map content at a spot with no object under it. Menu stores the map content
 * in a field so the click handler can reset that map's zoom later.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using System;
using System.Windows.Forms;

// ReSharper disable StringLiteralTypo

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal class ShowWholeMapMenuProvider : IContextMenuProvider
    {
        private IMapCameoContent lastMapCameoContent;

        public Menu Menu(IContext context)
        {
            // Gives up when the context does not yield cameo content and a screen point.
            if (!ContextMenuHelper.TryExtractCameoContent(context, out ICameoContent content, out _, out var screenPoint))
            {
                return null;
            }

            // The field is overwritten on every call and becomes null for content that is not a
            // map.
            lastMapCameoContent = content as IMapCameoContent;
            if (lastMapCameoContent == null || lastMapCameoContent.TryGetObjectAtPosition(screenPoint, out _))
            {
                // not a map -> or an object is under mouse
                return null;
            }

            var contextMenu = new ContextMenu();

            var menuItem = new MenuItem(Resources.IDS_ZOOM_SHOWWHOLEMAP_MENU, OnShowWholeMap) { MergeOrder = -3 };
            contextMenu.MenuItems.Add(menuItem);

            return contextMenu;
        }

        private void OnShowWholeMap(object sender, EventArgs e)
        {
            // The null-conditional check skips the reset if the last Menu call saw no map.
            lastMapCameoContent?.MapZoom.Reset();
        }
    }
}
