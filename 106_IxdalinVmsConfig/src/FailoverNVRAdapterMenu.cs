using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The menu provider for Failover NVR Adapter (defines its popup menu).
    /// </summary>
    internal class FailoverNVRAdapterMenu : MenuProvider
    {
        #region Private methods

        /// <summary>
        /// Called when a user selects the Add NVR entry on the popup menu.
        /// </summary>
        /// <param name="sender">The sender of this message</param>
        /// <param name="e">The even arguments.</param>
        private void OnAddNVR(object sender, EventArgs e)
        {
            // The Failover type makes CreateNvr build a FailoverNVRDataObject; the shared method
            // also does the size check, address prompt and duplicate check.
            NVRAdapterMenu.CreateNvr(NVRAdapterMenu.NvrType.Failover);
        }

        #endregion

        #region MenuProvider overrides

        /// <summary>
        /// Create the NVR Adapter menu.
        /// </summary>
        /// <param name="o">The NVR Adapter object that is selected.</param>
        /// <returns>Returns a new popup menu for the Failover NVR Adapter.</returns>
        public Menu Menu(object o)
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item = menu.MenuItems.Add(Resources.Resources.Menu_Add_FailoverNVR, OnAddNVR);
            // A negative MergeOrder places this entry ahead of entries with higher merge orders
            // when menus are merged.
            item.MergeOrder = -5;
            return menu;
        }

        #endregion
    }
}
