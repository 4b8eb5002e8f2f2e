using System;
using System.Windows.Forms;

using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.Resources;


namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Defines the class RedundantNVRAdapterMenu. This is the context menu for the 
    /// redundant NVR adapter node; it creates the context menu entry 
    /// to add a redundant NVR.
    /// </summary>
    class RedundantNVRAdapterMenu : MenuProvider
    {
        /// <summary>
        /// Builds a single entry that adds a redundant recorder through the shared creation
        /// routine.
        /// </summary>
        public Menu Menu(object o)
        {
            ContextMenu menu = new ContextMenu();

            MenuItem item;

            item = menu.MenuItems.Add(Resources.Resources.Menu_Add_RedundantNVR, this.OnAddRedundantNVR);
            item.MergeOrder = -5;

            return menu;
        }

        /// <summary>
        /// Creation, and any refresh that follows, are left entirely to NVRAdapterMenu.CreateNvr.
        /// </summary>
        private void OnAddRedundantNVR(object sender, EventArgs e)
        {
            NVRAdapterMenu.CreateNvr(NVRAdapterMenu.NvrType.Redundant);
        }
    }
}
