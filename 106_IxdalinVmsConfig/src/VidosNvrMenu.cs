/*
 * Gives a Vidos NVR node a context menu with a single rescan command, which passes the node from
 * the latest Menu call to AddVidosMenuItemHelper.
 */
using System;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.Nvr;

using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.Resources;


namespace Ixdalin.Vms.Config
{
    class VidosNvrMenu : MenuProvider
    {
        private AddVidosMenuItemHelper _vidosMenuhelper;
        private MenuItem _rescanMenuItem;
        private VidosNvrDataObject _vidosNvr;

        public VidosNvrMenu(AddVidosMenuItemHelper vidosMenuItemHelper)
        {
            if (vidosMenuItemHelper == null)
            {
                throw new ArgumentNullException("vidosMenuItemHelper");
            }

            this._rescanMenuItem = new MenuItem(Resources.Resources.VidosNvrRescan, new EventHandler(this.OnRescanVidosNvr));
            this._vidosMenuhelper = vidosMenuItemHelper;
        }

        public Menu Menu(object nodeObject)
        {
            ContextMenu menu = new ContextMenu();

            this._vidosNvr = nodeObject as VidosNvrDataObject;
            // Any node that is not a VidosNvrDataObject gets an empty menu, and _vidosNvr is left
            // null.
            if (this._vidosNvr == null)
            {
                return menu;
            }

            menu.MenuItems.Add(this._rescanMenuItem);

            foreach (MenuItem item in menu.MenuItems)
            {
                item.MergeOrder = -5;
            }

            return menu;
        }

        private void OnRescanVidosNvr(object sender, EventArgs e)
        {
            // Acts on the node stored by the last Menu call, so Menu must run before this handler.
            this._vidosMenuhelper.RescanVidosNvr(this._vidosNvr);
        }
    }
}
