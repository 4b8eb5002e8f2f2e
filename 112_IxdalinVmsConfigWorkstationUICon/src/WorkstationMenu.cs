/*
 * Builds the context menu for a single workstation node and, outside power viewer configurations,
 * offers to change its network address. Menu stores the clicked workstation in a field that the
 * click handler later edits, so the handler acts on the node whose menu was built last. The new
 * address goes through WorkstationAdapterMenu.CheckNetworkAddress before it is assigned.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Gui;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Config.WorkstationUIControls
{
    /// <summary>
    ///     MenuProvider for workstation menu options.
    /// </summary>
    internal class WorkstationMenu : MenuProvider
    {
        private readonly ObjectBroker objectBroker;
        /// <summary>
        /// Set on every Menu call, and null for nodes that are not workstations.
        /// </summary>
        private WorkstationDataObject workstation;

        /// <summary>
        ///     Constructor of WorkstationMenu class.
        /// </summary>
        internal WorkstationMenu(ObjectBroker broker)
        {
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            objectBroker = broker;
        }

        /// <inheritdoc />
        public Menu Menu(object nodeObject)
        {
            ContextMenu ctxMenu = new ContextMenu();

            workstation = nodeObject as WorkstationDataObject;
            if (workstation == null)
            {
                return ctxMenu;
            }

            if (!PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker))
            {
                ctxMenu.MenuItems.Add(Resources.ChangeNetworkAddress, OnChangeNetworkAddress);
            }
            // Gives each item added above the merge order -5, the same value the adapter menu
            // uses.
            foreach (MenuItem item in ctxMenu.MenuItems)
            {
                item.MergeOrder = -5;
            }
            return ctxMenu;
        }

        private void OnChangeNetworkAddress(object sender, EventArgs e)
        {
            NetworkAddressForm changeForm = new NetworkAddressForm();
            changeForm.FormTitle = Resources.ChangeNetworkAddress;
            if (changeForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Entering the current address again fails the duplicate check, so the address stays
            // unchanged.
            if (WorkstationAdapterMenu.CheckNetworkAddress(changeForm.NetworkAddress, objectBroker))
            {
                workstation.NetworkAddress = changeForm.NetworkAddress;
                MenuProviderFactory.RaiseUpdateEvent(workstation);
            }
        }
    }
}
