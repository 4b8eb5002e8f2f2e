/*
 * Builds the context menu for the DVR adapter node, with one entry that opens the scan wizard and
 * one that adds a DVR by hand. Adding by hand first checks the configuration size warning. It then
 * reopens a settings dialog until the user cancels or enters an address that no existing DVR
 * object uses and the validator does not report as taken. It then starts a progress-bar scan that
 * creates the device. The current settings dialog is kept in a field so the DefaultPort property
 * can read its HTTPS choice.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.DvrUIControls
{
    /// <summary>
    /// Menu provider for DVR adapter used to do RMD type detection
    /// </summary>
    public class DvrServerAdapterMenu : MenuProvider
    {
        private readonly IScanWizard scanWizard;
        private readonly IConfigSizeChecker configSizeChecker;
        private readonly ObjectBroker objectBroker;
        private readonly INetworkAddressValidator networkAddressValidator;
        /// <summary>
        /// Replaced on every call to Menu, so only the most recently built menu is referenced.
        /// </summary>
        private ContextMenu contextMenu;
        /// <summary>
        /// Assigned by ShowSettingsDialog on each pass of the add loop; DefaultPort reads it, so it
        /// must have been shown before that property is used.
        /// </summary>
        private DvrSettings settingsDialog;

        /// <summary>
        /// Constructor
        /// </summary>
        public DvrServerAdapterMenu(IScanWizard scanWizard, IConfigSizeChecker configSizeChecker, ObjectBroker objectBroker, INetworkAddressValidator networkAddressValidator)
        {
            this.scanWizard = scanWizard;
            this.configSizeChecker = configSizeChecker;
            this.objectBroker = objectBroker;
            this.networkAddressValidator = networkAddressValidator;
        }

        /// <summary>
        /// Returns a concreate context menu implementation.
        /// </summary>
        public Menu Menu(object o)
        {
            contextMenu = new ContextMenu();

            MenuItem miScanForDevice = contextMenu.MenuItems.Add(Resources.IDS_MENU_SCANFORDVR, OnScanForDvrRecorder);
            // A negative MergeOrder places the item ahead of items that keep the default order of
            // 0 when Windows Forms merges menus.
            miScanForDevice.MergeOrder = -5;

            MenuItem miAddDevice = contextMenu.MenuItems.Add(Resources.IDS_MENU_ADDDVR, OnAddDvrRecorder);
            miAddDevice.MergeOrder = -5;

            return contextMenu;
        }

        private void OnAddDvrRecorder(object sender, EventArgs e)
        {
            // If the size checker returns false, nothing is shown and no device is added.
            if (!configSizeChecker.ShowWarningBeforeAddDevice())
            {
                return;
            }

            // One validator is built before the loop and handed to every new dialog; the same
            // instance does the duplicate lookup below.
            var validator = new DvrValidator(networkAddressValidator, null);
            var repeatSettingsDialog = true;

            do
            {
                ShowSettingsDialog(validator);

                // Lets queued window messages be handled after the modal dialog closes and before
                // the checks and message boxes below.
                System.Windows.Forms.Application.DoEvents();

                // User has pressed Cancel.
                if (settingsDialog.DialogResult == DialogResult.Cancel)
                {
                    return;
                }

                // Trimmed so the comparisons below and the stored address ignore surrounding
                // spaces.
                var networkAddress = settingsDialog.NetworkAddress.Trim();

                var isAddressValid = true;

                // Another DVR device with the same IP address is not allowed
                foreach (DvrServerDeviceDataObject dvrServerDeviceDataObject in objectBroker[typeof(DvrServerDeviceDataObject)])
                {
                    // Both sides are trimmed and compared ignoring case, so an existing " Host1 "
                    // matches an entered "host1".
                    if (!dvrServerDeviceDataObject.NetworkAddress.Trim().Equals(networkAddress, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    MessageBox.ShowInformation(Resources.IDS_DOUBLE_DVR);
                    isAddressValid = false;
                    break;
                }

                // validate with NetworkAddressValidator
                if (isAddressValid && validator.NetworkAddressAlreadyExists(networkAddress))
                {
                    var msg = new System.Text.StringBuilder(Resources.ErrorMsgNetworkAddressExistsAlready);

                    string conflictingDevice = validator.NameOfConflictingDevice;
                    if (!string.IsNullOrWhiteSpace(conflictingDevice))
                    {
                        // Two line breaks put the conflicting device name on its own paragraph
                        // below the main message.
                        msg.AppendLine();
                        msg.AppendLine();
                        msg.Append(string.Format(Resources.NameOfConflictingDeviceFormat, conflictingDevice));
                    }
                    MessageBox.ShowError(msg.ToString());
                    isAddressValid = false;
                }

                // On any failed check, repeatSettingsDialog stays true and a fresh dialog opens on
                // the next pass.
                if (isAddressValid)
                {
                    if (settingsDialog.Port != DefaultPort)
                    {
                        networkAddress = networkAddress + ":" + settingsDialog.Port;
                    }


                    var nameOfNewDevice = Resources.IDS_DB_DVR + " (" + networkAddress + ")";

                    // Create DVR manually
                    var observer = new DvrScanClientProgressBarObserver();
                    observer.Scan(objectBroker, nameOfNewDevice, networkAddress,
                                    settingsDialog.Username, settingsDialog.Password, settingsDialog.UseHttps,
                                    networkAddressValidator);
                    // The loop ends once the scan has been started.
                    repeatSettingsDialog = false;
                }
            } while (repeatSettingsDialog);
        }

        private void ShowSettingsDialog(DvrValidator dvrValidator)
        {
            // A new dialog replaces the field on each pass. It is shown modally over the host main
            // form, so the caller's checks run after it closes.
            settingsDialog = new DvrSettings(dvrValidator);
            settingsDialog.StartPosition = FormStartPosition.CenterParent;
            settingsDialog.ShowDialog(Ixdalin.HostApplication.GuiHost.GuiHost.Application.MainForm);
        }

        private void OnScanForDvrRecorder(object sender, EventArgs e)
        {
            scanWizard.Show(DeviceCategory.Dvr);
            // Raises the providers' update event once the wizard call returns.
            MenuProviderFactory.RaiseUpdateEvent();
        }

        /// <summary>
        /// Returns the default port according to HTTP or HTTPS
        /// </summary>
        /// <returns>default port</returns>
        private int DefaultPort
        {
            get
            {
                // Returns 80 when HTTPS is not selected in the dialog and 443 when it is.
                if (!settingsDialog.UseHttps)
                {
                    return 80;
                }

                return 443;
            }
        }
    }
}
