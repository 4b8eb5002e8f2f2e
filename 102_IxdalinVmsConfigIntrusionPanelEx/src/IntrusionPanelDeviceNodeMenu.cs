using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using ObjectRepository;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    ///     Represents a class that supplies the device context menu of the given view with commands.
    /// </summary>
    internal class IntrusionPanelDeviceNodeMenu : MenuProvider
    {
        /// <summary>
        /// Set by Menu from the node tag and read later by the click handler, so a scan always
        /// targets the node whose menu was opened last.
        /// </summary>
        private IntrusionPanelDeviceDataObject intrusionPanelDeviceDataObject;
        private readonly IntrusionPanelScanServiceFactory intrusionPanelScanServiceFactory;
        private readonly ObjectBroker broker;

        /// <summary>
        /// Neither argument is checked for null here, unlike the add-panel menu.
        /// </summary>
        public IntrusionPanelDeviceNodeMenu(IntrusionPanelScanServiceFactory intrusionPanelScanServiceFactory, ObjectBroker broker)
        {
            this.broker = broker;
            this.intrusionPanelScanServiceFactory = intrusionPanelScanServiceFactory;
        }

        /// <summary>
        /// create context menu for intrusion panel device 
        /// </summary>
        public Menu Menu(object tag)
        {
            // Get the selected node on which the context menu will be displayed
            intrusionPanelDeviceDataObject = (IntrusionPanelDeviceDataObject)tag;

            var menu = new ContextMenu();
            var menuItem = menu.MenuItems.Add(Resource.MenuScanDeviceTitle, OnScanIntrusionPanelDevice);
            menuItem.MergeOrder = -5;
            return menu;
        }

        /// <summary>
        /// Rescans an existing panel; it is already in the tree, so nothing is added.
        /// </summary>
        private void OnScanIntrusionPanelDevice(object sender, EventArgs e)
        {
            using (var client = new IntrusionPanelScanClient(intrusionPanelDeviceDataObject, intrusionPanelScanServiceFactory, broker))
            {
                var intrusionPanelProgressBarForm = new IntrusionPanelProgressBarForm(client);
                intrusionPanelProgressBarForm.ShowDialog();
            }
            // The tree is refreshed even when the scan was cancelled or failed, because the
            // progress dialog result is ignored.
            MenuProviderFactory.RaiseUpdateEvent();
        }
    }
}
