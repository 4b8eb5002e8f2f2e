using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    /// <summary>
    /// Context menu of the RMON and SNMP node: adds an SNMP trap receiver to the configuration (named in the tree
    /// afterwards; its sender addresses and filter rules are set in its editor).
    /// </summary>
    public class SnmpTrapStructureMenu : MenuProvider
    {
        public Menu Menu(object tag)
        {
            var contextMenu = new ContextMenu();
            contextMenu.MenuItems.Add(Resources.IDS_ADD_SNMPRMONTRAPRECEIVER_MENU, OnAddSnmpTrapReceiver);
            return contextMenu;
        }

        private void OnAddSnmpTrapReceiver(object sender, EventArgs e)
        {
            var broker = ObjectRepositoryAccess.Latest;
            broker.Add(new SnmpTrapReceiverDeviceDataObject(string.Empty, string.Empty, broker));
            MenuProviderFactory.RaiseUpdateEvent();
        }
    }
}
