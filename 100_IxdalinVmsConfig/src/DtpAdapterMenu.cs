/*
 * Context menu for the node type that EntryPoint finds by reflection, with one item that adds a
 * DTP device. The item creates the new DTP object at once, with no dialog, and then raises the
 * factory update event. It is enabled only when the helper reports at least one available COM
 * port. Unlike AtmAdapterMenu, the tag is only checked for null and is never stored.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.AtmUIControls;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Implementation of the <see cref="MenuProvider"/> for the Dtp Device.
    /// </summary>
    public class DtpAdapterMenu : MenuProvider
    {
        /// <summary>
        /// Gets the menu content.
        /// </summary>
        /// <param name="tag">The selected object from device tree.</param>
        /// <returns>The created context menu.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Parameter is checked against null here.")]
        public Menu Menu(object tag)
        {
            ContextMenu menu = new ContextMenu();
            if (tag == null)
            {
                // A null tag yields an empty menu with no add item.
                return menu;
            }

            MenuItem addDtpDeviceMenu = menu.MenuItems.Add(Resource.AddDtpMenu, this.OnAddDtpDevice);
            addDtpDeviceMenu.MergeOrder = -5;
            // An empty COM port list greys out the item, so no DTP object can be added from this
            // menu.
            addDtpDeviceMenu.Enabled = Helper.GetAvailableComPorts().Count != 0;
            return menu;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The sender parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The e parameter is unused.")]
        private void OnAddDtpDevice(object sender, EventArgs e)
        {
            // Creation happens without confirmation, and the tree update is raised right after
            // every call.
            Helper.CreateDtpDataObject();
            MenuProviderFactory.RaiseUpdateEvent();
        }
    }
}
