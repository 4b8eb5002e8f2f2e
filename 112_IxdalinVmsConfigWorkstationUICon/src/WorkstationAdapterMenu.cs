/*
 * Builds the context menu of the workstations structure node and runs its two commands: adding a
 * workstation, or adding the single default workstation. Both commands check for a power viewer
 * configuration, which hides the menu once a workstation exists and sets new workstations to RTSP
 * for cameras. Addresses entered by the user pass through CheckNetworkAddress, which
 * WorkstationMenu also calls. Both commands end with MenuProviderFactory.RaiseUpdateEvent.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Net;
using Ixdalin.Vms.Client.ConfigClient;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.WorkstationUIControls
{
    /// <summary>
    ///     MenuProvider for workstation adapter node menu options.
    /// </summary>
    public class WorkstationAdapterMenu : MenuProvider
    {
        /// <summary>
        /// The repository that is searched for existing workstations and receives new ones; the
        /// constructor rejects null for it.
        /// </summary>
        private readonly ObjectBroker objectBroker;

        /// <summary>
        ///     Constructor of WorkstationAdapterMenu class.
        /// </summary>
        public WorkstationAdapterMenu(ObjectBroker broker)
        {
            if (broker == null)
            {
                throw new ArgumentNullException("broker");
            }
            objectBroker = broker;
        }

        /// <inheritdoc />
        public Menu Menu(object dataObject)
        {
            ContextMenu ctxMenu = new ContextMenu();

            // The items appear outside a power viewer configuration, or in one that has no
            // workstation yet; a power viewer setup that already has one workstation gets an empty
            // menu.
            if (!PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker) ||
                (objectBroker[typeof(WorkstationDataObject)].Count < 1))
            {
                ctxMenu.MenuItems.Add(Resources.IDS_MENU_ADDWORKSTATION, OnAddWorkstation).MergeOrder = -5;
                MenuItem defaultMenuItem = ctxMenu.MenuItems.Add(Resources.IDS_MENU_ADD_DEFAULT_WORKSTATION, OnAddDefaultWorkstation);
                defaultMenuItem.MergeOrder = -5;
                // Greyed out while a default workstation exists; the click handler checks again,
                // so a stale menu cannot add a second one.
                defaultMenuItem.Enabled = !ExistsDefaultWorkstation(objectBroker);
            }
            return ctxMenu;
        }

        private static bool ExistsWorkstation(string networkAddress, ObjectBroker broker)
        {
            //check if the IP address already exists
            foreach (WorkstationDataObject replay in (IEnumerable)broker[typeof(WorkstationDataObject)])
            {
                // The comparison ignores case, so WS01 and ws01 count as the same address.
                if (string.Compare(replay.NetworkAddress, networkAddress, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsValidNetworkAddress(string networkAddress)
        {
            return DnsName.IsValid(networkAddress) || IpAddress.IsValid(networkAddress);
        }

        /// <summary>
        /// The checks run in order: valid name, then local host, then duplicate. The first failure
        /// shows its message and returns false. The duplicate test covers all workstations,
        /// including one whose address is being changed.
        /// </summary>
        internal static bool CheckNetworkAddress(string networkAddress, ObjectBroker broker)
        {
            if (!IsValidNetworkAddress(networkAddress))
            {
                MessageBox.ShowError(Resources.WrongNetworkAddress);
                return false;
            }

            if (Network.IsLocalHostAddress(networkAddress))
            {
                MessageBox.ShowError(Resources.LocalHostNotAllowedSetBack);
                return false;
            }

            if (ExistsWorkstation(networkAddress, broker))
            {
                MessageBox.ShowError(Resources.NetworkAddressExists);
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Called when user clicks context menu entry 'Add Workstation'.
        /// </summary>
        private void OnAddWorkstation(object sender, EventArgs e)
        {
            // A false result from the configuration size check cancels the command before the
            // dialog opens.
            if (!ServiceProvider.GetObject<IConfigSizeChecker>().ShowWarningBeforeAddDevice())
            {
                return;
            }
            NetworkAddressForm workstationForm = new NetworkAddressForm(PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker));
            workstationForm.FormTitle = Resources.IDS_MENU_ADDWORKSTATION;
            if (workstationForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            if (!CheckNetworkAddress(workstationForm.NetworkAddress, objectBroker))
            {
                return;
            }
            // The display name joins the resource name and the address; if IDS_WORKSTATION_NAME is
            // Workstation and the address is WS01, the name is Workstation (WS01).
            WorkstationDataObject workstation = new WorkstationDataObject(string.Format("{0} ({1})",
                Resources.IDS_WORKSTATION_NAME, workstationForm.NetworkAddress))
            {
                NetworkAddress = workstationForm.NetworkAddress
            };

            if (PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker))
            {
                workstation.CameraDefaultProtocol = StreamingProtocol.Rtsp;
            }
            // The workstation is added only after validation and the protocol choice are done.
            objectBroker.Add(workstation);
            MenuProviderFactory.RaiseUpdateEvent();
        }

        private void OnAddDefaultWorkstation(object sender, EventArgs e)
        {
            if (ExistsDefaultWorkstation(objectBroker))
            {
                return;
            }

            // The factory method receives the broker along with the name; the returned object is
            // only adjusted afterwards.
            DefaultWorkstationDataObject defaultWorkstation = DefaultWorkstationDataObject.CreateDefaultWorkstationDataObject(
                Resources.IDS_DEFAULT_WORKSTATION_NAME, objectBroker);

            if (PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker))
            {
                defaultWorkstation.CameraDefaultProtocol = StreamingProtocol.Rtsp;
            }

            MenuProviderFactory.RaiseUpdateEvent();
        }

        private static bool ExistsDefaultWorkstation(ObjectBroker broker)
        {
            // Any DefaultWorkstationDataObject in the broker counts, so this menu can add at most
            // one.
            return broker[typeof(DefaultWorkstationDataObject)].Exists();
        }
    }
}
