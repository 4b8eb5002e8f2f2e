/*
 * Builds the context menu shown for a DTP object in the device tree, with one item that opens the
 * add-ATM dialog. Menu stores the selected object in a field, and the click handler later passes
 * that field to AddAtmDlg, so the handler relies on Menu having run with a non-null tag. The item
 * is enabled only when the helper reports a free ATM input. A dialog closed with OK raises the
 * factory-wide update event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.Atm;
using Ixdalin.Vms.Config.AtmUIControls;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Implementation of the <see cref="MenuProvider"/> for the Atm Adapter.
    /// </summary>
    public class AtmAdapterMenu : MenuProvider
    {
        /// <summary>
        /// Written by Menu and read by OnAddAtmDevice. It holds the object from the latest Menu
        /// call that had a non-null tag.
        /// </summary>
        private DtpDataObject dtpDataObject;

        /// <summary>
        /// Gets the menu content.
        /// </summary>
        /// <param name="tag">The selected object from device tree.</param>
        /// <returns>The created context menu.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "Parameter is checked against null here.")]
        public Menu Menu(object tag)
        {
            ContextMenu menu = new ContextMenu();
            if (tag == null)
            {
                // A null tag yields an empty menu and leaves dtpDataObject at its previous value.
                return menu;
            }

            // The direct cast throws InvalidCastException for any other type; EntryPoint registers
            // this provider only for DtpDataObject.
            this.dtpDataObject = (DtpDataObject)tag;
            MenuItem addAtmDeviceMenu = menu.MenuItems.Add(Resource.IDS_ADD_ATM_MENU, this.OnAddAtmDevice);
            // In WinForms menu merging, lower MergeOrder values come first, so -5 places this item
            // ahead of items with higher values.
            addAtmDeviceMenu.MergeOrder = -5;
            addAtmDeviceMenu.Enabled = Helper.IsExistAvailableAtmInput(this.dtpDataObject);
            return menu;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The sender parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The e parameter is unused.")]
        private void OnAddAtmDevice(object sender, EventArgs e)
        {
            var dlg = new AddAtmDlg(this.dtpDataObject);
            var result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Only an OK result triggers the update; a cancelled dialog leaves the tree as it
                // was.
                MenuProviderFactory.RaiseUpdateEvent();
            }
        }
    }
}
