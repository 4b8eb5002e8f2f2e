/*
 * Builds a one-item context menu whose Close entry assigns null content to the ContentDisplay the
 * menu was opened on. Menu returns null when the context is null or its control is not a
 * ContentDisplay. Otherwise it keeps that display in a field so the later click handler can act on
 * it.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using System;
using System.Windows.Forms;

// ReSharper disable StringLiteralTypo

namespace Ixdalin.Vms.Client.OpClient.Maps.MapControllers.MenuProviders
{
    internal class CloseMapMenuProvider : IContextMenuProvider
    {
        /// <summary>
        /// Set on every Menu call and read by OnMapClose, so a click affects the display from the
        /// most recent Menu call.
        /// </summary>
        private ContentDisplay container;

        public Menu Menu(IContext context)
        {
            if (context == null)
            {
                return null;
            }

            container = context.Control as ContentDisplay;
            if (container == null)
            {
                return null;
            }

            var contextMenu = new ContextMenu();

            // A MergeOrder of -3 decides where this item sits when menus are merged.
            contextMenu.MenuItems.Add(Resources.Close, OnMapClose).MergeOrder = -3;

            return contextMenu;
        }

        private void OnMapClose(object sender, EventArgs e)
        {
            // ReSharper disable once UseNullPropagation -> doesn't work with Unity assemblies !!
            if (container == null)
            {
                return;
            }

            container.CameoContent = null;
        }
    }
}
