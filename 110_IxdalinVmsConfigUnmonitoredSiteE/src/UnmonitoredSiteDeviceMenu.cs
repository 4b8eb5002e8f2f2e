/*
 * Builds the context menu for an unmonitored site and handles its single entry, which adds a
 * network device to that site. Menu stores the site taken from the tag in a field, and the click
 * handler later reads that field, so Menu must run before the entry is clicked. A tag that is not
 * a site yields no menu. The handler collects the device settings from a dialog and asks
 * UnmonitoredDeviceTypeItemsDefinitions whether that device type may be added. If so, it appends
 * the new device to the site's list and raises the factory update event for the site.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using Application = System.Windows.Forms.Application;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Provides the Menu for Unmonitored Site Device
    /// </summary>
    public class UnmonitoredSiteDeviceMenu : MenuProvider
    {
        private readonly INetworkAddressValidator networkAddressValidator;
        /// <summary>
        /// Overwritten by every Menu call, so the click handler always works on the site passed in
        /// most recently.
        /// </summary>
        private UnmonitoredSiteDataObject unmonitoredSiteDataObject;

        public UnmonitoredSiteDeviceMenu(INetworkAddressValidator networkAddressValidator)
        {
            ArgumentGuard.VerifyNullObject(networkAddressValidator, nameof(networkAddressValidator));
            this.networkAddressValidator = networkAddressValidator;
        }

        /// <inheritdoc />
        public Menu Menu(object tag)
        {
            unmonitoredSiteDataObject = tag as UnmonitoredSiteDataObject;
            if(unmonitoredSiteDataObject is null)
            {
                return null;
            }

            ContextMenu menu = new System.Windows.Forms.ContextMenu();
            // A negative MergeOrder places this entry ahead of items that keep the default order
            // of zero when menus are merged.
            menu.MenuItems.Add(Resources.MenuEntryAddUnmonitoredNetworkDevice, this.OnAddUnmonitoredNetworkDevice).MergeOrder = -5;

            return menu;

        }

        private void OnAddUnmonitoredNetworkDevice(object sender, EventArgs e)
        {
            var dialog = new AddUnmonitoredNetworkDeviceForm(networkAddressValidator)
                             {
                                 StartPosition = FormStartPosition.CenterParent
                             };

            dialog.ShowDialog(GuiHost.Application.MainForm);
            // Processes pending window messages, such as repaints left by the closed dialog,
            // before the device is built.
            Application.DoEvents();
            // Only Cancel aborts; any other dialog result goes on to build the device.
            if (dialog.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            var networkAddress = dialog.NetworkAddress.Trim();
            var defaultDeviceDisplayNameFormat = Resources.DefaultDeviceDisplayNameFormat;
            // The address is trimmed before it fills the format, so spaces typed around it never
            // reach the display name or the stored address.
            var unmonitoredNetworkDeviceName = string.Format(defaultDeviceDisplayNameFormat, networkAddress);

            string errorMessage;
            // When the check refuses the type, its message is shown asynchronously and the site's
            // device list is left unchanged.
            if (!UnmonitoredDeviceTypeItemsDefinitions.CanNetworkDeviceBeAdded(dialog.DeviceType, this.unmonitoredSiteDataObject, out errorMessage))
            {
                MessageBox.BeginInvokeShowInformation(errorMessage);
                return;
            }

            var networkDevice = new UnmonitoredNetworkDeviceDataObject
                                    {
                                        DisplayName = unmonitoredNetworkDeviceName,
                                        DeviceType = dialog.DeviceType,
                                        NetworkAddress = networkAddress,
                                        UserName = dialog.UserName.Trim(),
                                        UserPassword = dialog.Password,
                                        UseHttps = dialog.UseHttps
                                    };


            this.unmonitoredSiteDataObject.NetworkDeviceList.Add(networkDevice);
            // Notifies listeners that this site's device list has changed.
            MenuProviderFactory.RaiseUpdateEvent(this.unmonitoredSiteDataObject);
        }
    }
}
