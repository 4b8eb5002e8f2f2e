/*
 * Supplies the Vidos NVR adapter node's context menu with two commands: adding a Vidos NVR through
 * AddVidosMenuItemHelper and starting the scan wizard for Vidos NVRs. Both menu items are built
 * once in the constructor and put into a fresh ContextMenu on each Menu call.
 */
using System;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Client.ConfigClient.Scan;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Defines the class VidosNVRAdapterMenu. This is the context menu for the 
    /// VidosNVR Adapter node creates the context menu to create a VidosNVR under 
    /// the VidosNVR Adpter node.
    /// </summary>
    internal class VidosNvrAdapterMenu : MenuProvider
    {
        private readonly AddVidosMenuItemHelper _vidosMenuhelper;
        private readonly IScanWizard _scanWizard;
        private readonly MenuItem _addVidosNvrMenuItem;
        private readonly MenuItem _startScanWizardMenuItem;

        public VidosNvrAdapterMenu(AddVidosMenuItemHelper vidosMenuHelper, IScanWizard scanWizard)
        {
            // Both dependencies are checked up front, so the handlers use them without null
            // checks.
            if (vidosMenuHelper == null)
            {
                throw new ArgumentNullException("vidosMenuHelper");
            }

            if (scanWizard == null)
            {
                throw new ArgumentNullException("scanWizard");
            }

            this._vidosMenuhelper = vidosMenuHelper;
            this._scanWizard = scanWizard;

            this._addVidosNvrMenuItem = new MenuItem(Resources.Resources.AddVidosNvr, new EventHandler(this.OnAddVidosNvr));
            this._startScanWizardMenuItem = new MenuItem(Resources.Resources.VidosNvrScan, new EventHandler(this.OnStartVidosNvrScan));
        }

        public Menu Menu(object nodeObject)
        {
            ContextMenu menu = new ContextMenu();
            menu.MenuItems.Add(this._addVidosNvrMenuItem);
            menu.MenuItems.Add(_startScanWizardMenuItem);

            foreach (MenuItem item in menu.MenuItems)
            {
                // -5 places these items ahead of default-order items when menus are merged.
                item.MergeOrder = -5;
            }

            return menu;
        }

        private void OnStartVidosNvrScan(object sender, EventArgs e)
        {
            this._scanWizard.Show(Client.ConfigClient.Scan.DeviceCategory.VidosNvr);
            // The tree update is raised after Show returns, whatever the wizard did.
            MenuProviderFactory.RaiseUpdateEvent();
        }

        private void OnAddVidosNvr(object sender, EventArgs e)
        {
            this._vidosMenuhelper.AddVidosNvr();
        }
    }
}
