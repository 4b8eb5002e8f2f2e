/*
 * Builds the tree context menu for an NVR node and carries out its commands: switching the NVR
 * between storage, failover and redundant roles, changing its network address and adding an
 * encoder. Menu stores the node in the nvr field, and every handler acts on that stored NVR, so a
 * handler works on the node from the latest Menu call. A role change that goes ahead adds a
 * replacement object to the shared broker, removes the old one and raises MenuProviderFactory's
 * update event.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
using Ixdalin.Vms.Client.ConfigClient.VcsEncoder;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.Resources;

using ObjectRepository;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Vms;

using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config
{
    class NVRMenu : MenuProvider
    {
        private NVRDataObject nvr;
        /// <summary>
        /// Static, so every NVRMenu instance adds to and removes from the same repository broker.
        /// </summary>
        private static readonly ObjectBroker broker = ObjectRepositoryAccess.Latest;

        public Menu Menu(object nvrNodeObject)
        {
            this.nvr = nvrNodeObject as NVRDataObject;
            ContextMenu menu = new ContextMenu();

            // Redundant and failover NVRs get only the back-to-storage and address entries; any
            // other NVR gets the role conversions, the address entry and the encoder entry.
            if (this.nvr is RedundantNVRDataObject || this.nvr is FailoverNVRDataObject)
            {
                menu.MenuItems.Add(Resources.Resources.Menu_Act_as_Storage, this.OnActAsStorage);

                menu.MenuItems.Add(Resources.Resources.ChangeNetworkAddress, this.OnChangeNetworkAddress);
            }
            else
            {
                MenuItem item = menu.MenuItems.Add(Resources.Resources.Menu_Act_as_Failover, this.OnActAsFailover);
                // The role conversions are enabled only while the NVR has no encoders; with one or
                // more encoders the items still show but are greyed out.
                item.Enabled = this.nvr.Encoders.Count == 0;
                item = menu.MenuItems.Add(Resources.Resources.Menu_Act_as_Redundant, this.OnActAsRedundant);
                item.Enabled = this.nvr.Encoders.Count == 0;
                menu.MenuItems.Add(Resources.Resources.ChangeNetworkAddress, this.OnChangeNetworkAddress);

                menu.MenuItems.Add("-");

                menu.MenuItems.Add(Resources.Resources.Menu_Add_Encoder, this.OnAddEncoder);
            }

            // A MergeOrder of -5 sorts these items ahead of items with the default order 0 when
            // this menu is merged with others.
            foreach (MenuItem item in menu.MenuItems)
            {
                item.MergeOrder = -5;
            }

            return menu;
        }

        private void OnChangeNetworkAddress(object sender, EventArgs e)
        {
            NetworkAddressForm form = new NetworkAddressForm();
            form.ShowDialog();

            if (form.DialogResult == DialogResult.Cancel)
                return;

            INetworkAddressValidatorFactory factory = ServiceProvider.GetObject<INetworkAddressValidatorFactory>();
            INetworkAddressValidator validator =  factory.Create(NVRMenu.broker);

            // When the validator reports the address as existing for the LAN or Vidos address
            // types, a message is shown and the NVR keeps its old address.
            if (validator.Exist(form.NetworkAddress, AddressTypes.Lan | AddressTypes.Vidos))
            {
                MessageBox.ShowInformation(string.Format(Resources.Resources.NvrExists, form.NetworkAddress));
                return;
            }

            this.nvr.NetworkAddress = form.NetworkAddress;
            // The display name is rebuilt from the new address so the two match.
            this.nvr.DisplayName = NvrControl.CreateDisplayName(form.NetworkAddress);
            MenuProviderFactory.RaiseUpdateEvent(new object[] { this.nvr });
        }

        private bool IsNvrRemovable(NVRDataObject nvrToDelete)
        {
            // Asks for confirmation only when IsFailoverUsed reports the current NVR, taken as a
            // failover, as in use; any answer other than OK blocks the change.
            if (NvrPackage.IsFailoverUsed(this.nvr as FailoverNVRDataObject) && DialogResult.OK != MessageBox.ShowQuestion(Resources.Resources.NvrInUse))
            {
                return false;
            }

            return true;
        }

        private void OnActAsRedundant(object sender, EventArgs e)
        {
            RedundantNVRDataObject redundantNvr = new RedundantNVRDataObject(this.nvr);

            // The new object is added before MemberCopy copies the old NVR's members onto it, and
            // only then is the old NVR removed; the field is repointed so later handlers on this
            // menu act on the replacement.
            NVRMenu.broker.Add(redundantNvr);

            ObjectRepository.DataObject.MemberCopy(this.nvr, redundantNvr);

            NVRMenu.broker.Remove(this.nvr);
            this.nvr = redundantNvr;
            
            MenuProviderFactory.RaiseUpdateEvent();   
        }

        private NVRDataObject ActAsStorage(NVRDataObject nvrDataObject)
        {
			NVRDataObject storageNvr = null;
            if (nvrDataObject is RedundantNVRDataObject)
            {
                if (this.CanActAsStorage(nvrDataObject))
                {
                    storageNvr = new NVRDataObject(nvrDataObject);
                    return storageNvr;
                }
            }
            else
            {
                // This branch is reached from the menu only for a failover NVR; a refusal returns
                // null and leaves the broker untouched, otherwise RemoveFailoverFromAllNVRs runs
                // before the storage object is built.
                if (!this.IsNvrRemovable(this.nvr))
                {
                    return null;
                }

                NvrPackage.RemoveFailoverFromAllNVRs(this.nvr as FailoverNVRDataObject);

                storageNvr = new NVRDataObject(this.nvr);
                return storageNvr;
            }

            return storageNvr;
        }

        private bool CanActAsStorage(NVRDataObject o)
        {
            return true;
        }
        
        private void OnActAsStorage(object sender, EventArgs e)
        {
            // A null result means the user declined, so nothing is added, removed or refreshed.
            NVRDataObject storageNvr = this.ActAsStorage(this.nvr);
            if (storageNvr != null)
            {
                NVRMenu.broker.Add(storageNvr);
                NVRMenu.broker.Remove(this.nvr);
                MenuProviderFactory.RaiseUpdateEvent();
            }
        }

        private void OnActAsFailover(object sender, EventArgs e)
        {
            // Unlike OnActAsRedundant, no MemberCopy runs here; the failover is built from the old
            // NVR by its constructor alone.
            NVRMenu.broker.Add(new FailoverNVRDataObject(this.nvr));
            NVRMenu.broker.Remove(this.nvr);

            MenuProviderFactory.RaiseUpdateEvent();                
        }

        private void OnAddEncoder(object sender, EventArgs e)
        {
            // The form gets named services for the device filter, RCPP connection, size checker
            // and device type translator; the encoder is added and the tree refreshed only when
            // the form returns OK.
            if (AddEncoder.ShowAddForm(this.nvr,
                ServiceProvider.GetObject<IDeviceDataPredicate>("NvrEncoderDeviceTypeFilter"),
                ServiceProvider.GetObject<IRcppConnection>("AuthRcppConnection"),
                ServiceProvider.GetObject<IConfigSizeChecker>(),
                ServiceProvider.GetObject<IDeviceEnumTranslator>("DeviceTypeDataTranslator"), null, out var encoder) == DialogResult.OK)
            {
                this.nvr.AddEncoder(encoder);
                MenuProviderFactory.RaiseUpdateEvent();
            }
        }
    }
}
