/*
 * Builds the context menu for a single DVR device in the device tree, with one rescan entry. Menu
 * stores the clicked object as a DvrServerDeviceDataObject in a field. The rescan handler uses
 * that object to run a progress-bar rescan against the latest repository access. It then activates
 * the DVR device editor on the same object.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.DvrUIControls
{
    /// <summary>
    /// Menu provider for DVR devices in device tree
    /// </summary>
    public class DvrServerMenu : MenuProvider
    {
        private readonly INetworkAddressValidator networkAddressValidator;
        private ContextMenu contextMenu;
        /// <summary>
        /// Set by Menu, so the handler acts on the device for which a menu was most recently built.
        /// </summary>
        private DvrServerDeviceDataObject dvrServerDeviceDataObject;

        /// <summary>
        /// Constructor
        /// </summary>
        public DvrServerMenu(INetworkAddressValidator networkAddressValidator)
        {
            this.networkAddressValidator = networkAddressValidator;
        }

        /// <summary>
        /// Returns a concreate context menu implementation.
        /// </summary>
        public Menu Menu(object o)
        {
            // The cast throws InvalidCastException when o is some other type, while null passes
            // through unchanged.
            dvrServerDeviceDataObject = (DvrServerDeviceDataObject)o;
            contextMenu = new ContextMenu();

            MenuItem miRescanDevice = contextMenu.MenuItems.Add(Resources.IDS_MENU_RESCANDVR,
                                                                    OnRescanDvrRecorder);
            miRescanDevice.MergeOrder = -5;

            return contextMenu;
        }

        private void OnRescanDvrRecorder(object sender, EventArgs e)
        {
            var progressBarObserver = new DvrScanClientProgressBarObserver();
            progressBarObserver.Rescan(ObjectRepositoryAccess.Latest,
                    dvrServerDeviceDataObject, networkAddressValidator);

            // The editor is looked up by the data object type and activated only after Rescan
            // returns.
            IDeviceEditor editor = EditorProviderFactory.Instance.Editor(typeof(DvrServerDeviceDataObject));
            editor.OnActivate(new object[] { dvrServerDeviceDataObject });
        }
    }
}
