using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.ConfigClient;
using ObjectRepository.Packages.PosBridge;
using ObjectRepository.Vms;


namespace Ixdalin.Vms.Config
{
    //<summary>
    //Builds the context menu reg. adding the PosBridge device
    //</summary>
    public class PosBridgeAdapterMenu : MenuProvider
    {
        /// <summary>
        /// Provides the menu to the configuration client
        /// </summary>
        public Menu Menu(object treeNode)
        {
            ContextMenu contextMenu = new ContextMenu();
            MenuItem AddPosBridgeMenuItem = contextMenu.MenuItems.Add(Resources.IDS_ADD_POSBRIDGE_MENU, new EventHandler(OnAddPosBridge));
            // A negative MergeOrder places this item ahead of merged items that keep the default
            // order of 0.
            AddPosBridgeMenuItem.MergeOrder = -5;
            return contextMenu;
        }

        private static void OnAddPosBridge(object sender, EventArgs e)
        {
            IConfigSizeChecker configSizeChecker = ServiceProvider.GetObject<IConfigSizeChecker>();
            // If the user declines the size warning, the dialog is never shown and nothing is
            // added.
            if (!configSizeChecker.ShowWarningBeforeAddDevice())
            {
                return;
            }

            //<summary>
            // Show the Add POSBridge dialog box to get input from user
            // with relevant values to add to database
            //</summary>
            PosBridgeAddDeviceForm positem = new PosBridgeAddDeviceForm();
            if (positem.ShowDialog() == DialogResult.OK)
            {
                PosBridgeDeviceDataObject addPosBridge = new PosBridgeDeviceDataObject();
                addPosBridge.DisplayName = positem.BridgeName;
                addPosBridge.IpAddress = positem.NetworkAddress;
                // Port1 is the keep-alive port and Port2 the receiver port; the form defaults them
                // to 4201 and 4200.
                addPosBridge.KeepAlivePort = positem.Port1;
                addPosBridge.ReceiverPort = positem.Port2;
                ObjectRepositoryAccess.Latest.Add(addPosBridge);
                //<summary>
                //Call the update event added to the updated value
                //</summary>
                MenuProviderFactory.RaiseUpdateEvent();
            }
        }
    }
}
