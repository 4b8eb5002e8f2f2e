/*
 * Carries out the VIDOS NVR menu actions. AddVidosNvr runs a fixed sequence: the config size
 * warning, the address prompt, the duplicate check, then creation of a VidosNvrDataObject in the
 * latest object repository and a menu refresh. It stops quietly at any step that is declined or
 * that finds the address already in use. RescanVidosNvr always throws NotSupportedException.
 */
using System;
using System.Windows.Forms;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The VIDOS NVR menus' actions, written from their calls: adding asks for the address as the NVR menu does.
    /// Rescanning needs the VIDOS scan (123), which is not in the build.
    /// </summary>
    internal class AddVidosMenuItemHelper
    {
        public void AddVidosNvr()
        {
            var configSizeChecker = ServiceProvider.GetObject<IConfigSizeChecker>();
            // A false answer stops the add before any dialog opens.
            if (!configSizeChecker.ShowWarningBeforeAddDevice())
            {
                return;
            }

            var form = new NetworkAddressForm();
            form.FormTitle = Resources.Resources.AddVidosNvr;
            form.ShowDialog();
            if (form.DialogResult != DialogResult.OK)
            {
                return;
            }

            var validator = ServiceProvider.GetObject<INetworkAddressValidatorFactory>().Create(ObjectRepositoryAccess.Latest);
            // Only IP addresses are compared. The validator is built over the same repository that
            // the new NVR is added to.
            if (validator.Exist(form.NetworkAddress, AddressTypes.Ip))
            {
                GuiHost.MessageBox.ShowInformation(string.Format(Resources.Resources.NvrExists, form.NetworkAddress));
                return;
            }

            var vidosNvr = new VidosNvrDataObject();
            vidosNvr.NetworkAddress = form.NetworkAddress;
            // The address also serves as the new NVR's initial display name.
            vidosNvr.DisplayName = form.NetworkAddress;
            ObjectRepositoryAccess.Latest.Add(vidosNvr);
            // Raised after Add, so the menus are rebuilt with the new NVR present.
            MenuProviderFactory.RaiseUpdateEvent(new object[0]);
        }

        public void RescanVidosNvr(VidosNvrDataObject vidosNvr)
        {
            throw new NotSupportedException("The VIDOS scan (123) is not in the build.");
        }
    }
}
