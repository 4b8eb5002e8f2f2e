/*
 * Offers a popup menu whose single entry adds a storage NVR, and holds the shared static CreateNvr
 * routine that other menus call with a different NvrType. CreateNvr runs a fixed sequence: it
 * checks the configuration size, asks for a network address, rejects an IP address that already
 * exists, builds the data object for the requested type, names it from the address, adds it to the
 * latest repository and raises the update event. Each step that stops early returns null and adds
 * nothing.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication;

namespace Ixdalin.Vms.Config
{
    using Ixdalin.HostApplication.Gui;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.IoCServiceProvider;
    using Ixdalin.Vms.Client.ConfigClient;
    using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Vms;

    /// <summary>
    /// The menu provider for NVR Adapter (defines its popup menu).
    /// </summary>
    internal class NVRAdapterMenu : MenuProvider
    {
        /// <summary>
        /// Chooses which data object class CreateNvr builds; Storage takes the switch's default
        /// branch, giving a plain NVRDataObject.
        /// </summary>
        internal enum NvrType
        {
            Storage,
            Failover,
            Redundant
        }

        #region Private methods

        internal static NVRDataObject CreateNvr(NvrType nvrType)
        {
            var configSizeChecker = ServiceProvider.GetObject<IConfigSizeChecker>();
            // A false answer from the size warning ends creation before any dialog opens.
            if(!configSizeChecker.ShowWarningBeforeAddDevice())
            {
                return null;
            }

            var form = new NetworkAddressForm();

            form.FormTitle = Resources.Resources.Menu_Add_NVR;
            form.ShowDialog();

            // Any result other than OK, such as cancelling the dialog, leaves the repository
            // unchanged.
            if (form.DialogResult != DialogResult.OK)
            {
                return null;
            }

            var adf = ServiceProvider.GetObject<INetworkAddressValidatorFactory>();
            var validator = adf.Create(ObjectRepositoryAccess.Latest);
            // The address is checked only as an IP address against the latest repository; a match
            // shows a message containing that address.
            if (validator.Exist(form.NetworkAddress, AddressTypes.Ip))
            {
                GuiHost.MessageBox.ShowInformation(string.Format(Resources.Resources.NvrExists, form.NetworkAddress));
                return null;
            }
            NVRDataObject newNvr;
            switch (nvrType)
            {
                case NvrType.Failover:
                    newNvr = new FailoverNVRDataObject();
                    break;
                case NvrType.Redundant:
                    newNvr = new RedundantNVRDataObject();
                    break;
                default:
                    newNvr = new NVRDataObject();
                    break;
            }

            newNvr.NetworkAddress = form.NetworkAddress;
            newNvr.DisplayName = NvrControl.CreateDisplayName(form.NetworkAddress);

            // The new object is added to the repository first, and only then is the update event
            // raised, with an empty argument array.
            ObjectRepositoryAccess.Latest.Add(newNvr);
            MenuProviderFactory.RaiseUpdateEvent(new object[0]);

            return newNvr;
        }
        /// <summary>
        /// Called when a user selects the Add NVR entry on the popup menu.
        /// </summary>
        /// <param name="sender">The sender of this message</param>
        /// <param name="e">The even arguments.</param>
        private void OnAddNVR(object sender, EventArgs e)
        {
            CreateNvr(NvrType.Storage);
        }

        #endregion

        #region MenuProvider overrides

        /// <summary>
        /// Create the NVR Adapter menu.
        /// </summary>
        /// <param name="o">The NVR Adapter object that is selected.</param>
        /// <returns>Returns a new popup menu for the NVR Adapter.</returns>
        public Menu Menu(object o)
        {
            ContextMenu menu = new ContextMenu();
            MenuItem item = menu.MenuItems.Add(Resources.Resources.Menu_Add_NVR, OnAddNVR);
            // In WinForms, lower MergeOrder values are placed earlier when this menu is merged
            // with other menus.
            item.MergeOrder = -5;
            return menu;
        }

        #endregion
    }
}
