/*
 * Adds an intrusion panel through one context-menu command. A modal dialog collects the address,
 * port and passcode, and a panel data object is built from them. A progress form then runs a scan
 * through a scan client. Only when that form returns OK is the panel attached to the broker's
 * first intrusion panel root. The validator goes to the dialog, and the factory and broker go to
 * the scan client.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using ObjectRepository;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    internal class IntrusionPanelDeviceMenu : MenuProvider
    {
        private readonly INetworkAddressValidator networkAddressValidator;
        private readonly ObjectBroker broker;
        private readonly IntrusionPanelScanServiceFactory intrusionPanelScanServiceFactory;

        internal IntrusionPanelDeviceMenu(INetworkAddressValidator networkAddressValidator, ObjectBroker broker, IntrusionPanelScanServiceFactory intrusionPanelScanServiceFactory)
        {
            if (networkAddressValidator == null)
            {
                throw new ArgumentNullException("networkAddressValidator");
            }
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            if (intrusionPanelScanServiceFactory == null)
            {
                throw new ArgumentNullException("intrusionPanelScanServiceFactory");
            }
            this.networkAddressValidator = networkAddressValidator;
            this.broker = broker;
            this.intrusionPanelScanServiceFactory = intrusionPanelScanServiceFactory;
        }

        /// <summary>
        /// The tag is ignored, and each call builds a fresh menu with one item wired to the add
        /// flow.
        /// </summary>
        public Menu Menu(object tag)
        {
            var menu = new ContextMenu();
            var menuItem = menu.MenuItems.Add(Resource.MenuAddDeviceTitle, OnAddIntrusionPanelDevice);
            // When Windows Forms merges menus, a lower MergeOrder places this item ahead of items
            // with higher values.
            menuItem.MergeOrder = -5;
            return menu;
        }

        private void OnAddIntrusionPanelDevice(object sender, EventArgs e)
        {
            ShowAddPanelDialog(null);
        }

        /// <summary>
        /// Callers may pass an existing dialog, but with null, as the menu handler passes, a new
        /// one is created with the validator.
        /// </summary>
        private void ShowAddPanelDialog(AddIntrusionPanelDialog addPanelDialog)
        {
            if (addPanelDialog == null)
            {
                addPanelDialog = new AddIntrusionPanelDialog(networkAddressValidator);
            }

            addPanelDialog.StartPosition = FormStartPosition.CenterParent;
            addPanelDialog.ShowDialog(GuiHost.Application.MainForm);

            // Check the dialog result for the user input
            if (addPanelDialog.DialogResult == DialogResult.Cancel)
            {
                //do nothing since user cancelled the 'Add Intrusion Device' dialog 
                return;
            }

            var intrusionPanelDataObject = new IntrusionPanelDeviceDataObject
            {
                DisplayName = string.Format("{0} ({1})", Resource.NewPanelName, addPanelDialog.NetworkAddress),
                NetworkPort = addPanelDialog.NetworkPort,
                UserPassword = addPanelDialog.Passcode,
                NetworkAddress = addPanelDialog.NetworkAddress
            };

            DialogResult operationState;
            // The scan result is captured inside the using block, so the client is disposed only
            // after the progress form has closed.
            using (var client = new IntrusionPanelScanClient(intrusionPanelDataObject, intrusionPanelScanServiceFactory, broker))
            {
                var intrusionPanelProgressBarForm = new IntrusionPanelProgressBarForm(client);
                operationState = intrusionPanelProgressBarForm.ShowDialog();
            }

            //Add if the panel scan is complete
            if (operationState == DialogResult.OK)
            {
                // If the broker holds no root of this type, the scanned panel is dropped and no
                // update event is raised.
                var root = broker[typeof(IntrusionPanelDevicesRootDataObject)].GetFirst() as IntrusionPanelDevicesRootDataObject;
                if (root != null)
                {
                    root.IntrusionPanels.Add(intrusionPanelDataObject);
                    MenuProviderFactory.RaiseUpdateEvent();
                }
            }
        }
    }
}
