/*
 * Builds the context menu for an AnyEncoderDataObject in the device tree and carries out its
 * commands. Menu first asks the tree-node edit provider whether menus may be shown. It then stores
 * the clicked encoder in a field that every click handler reads later, so handlers act on the
 * encoder from the most recent Menu call. The edit items open a device dialog over a view model
 * from the repository adapter. Authenticate edits credentials and re-pings the device, and
 * ShowWebpage opens the encoder's address over HTTPS.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoC;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.TreeNodeEditing;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RepositoryAdapter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.View;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Password;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config
{
    public class AnyEncoderMenu : MenuProvider
    {
        private AnyEncoderDataObject encoder;
        private readonly IDeviceStatePinger deviceStatePinger;
        private readonly AnyEncoderRepositoryAdapter repositoryAdapter;
        private readonly ITreeNodeEditInfoProvider treeNodeEditingForPowerViewer;

        public AnyEncoderMenu(IDeviceStatePinger deviceStatePinger, AnyEncoderRepositoryAdapter repositoryAdapter, ITreeNodeEditInfoProvider treeNodeEditingForPowerViewer)
        {
            this.deviceStatePinger = deviceStatePinger;
            this.repositoryAdapter = repositoryAdapter;
            this.treeNodeEditingForPowerViewer = treeNodeEditingForPowerViewer;
        }

        public System.Windows.Forms.Menu Menu(object tag)
        {
            if (!treeNodeEditingForPowerViewer.ShouldShowContextMenus(tag))
            {
                // Null means no menu at all, unlike the empty menu returned below for a tag that
                // is not an encoder.
                return null;
            }

            var menu = new System.Windows.Forms.ContextMenu();

            encoder = tag as AnyEncoderDataObject;

            if (encoder == null)
            {
                // The encoder field is already null at this point, so no handler from an earlier
                // menu should run after this call.
                return menu;
            }

            // At most one edit item appears, chosen by type; the Any type gets none. The protocol
            // passed to the view model matches the VSG variant.
            if (encoder.AnyEncoderType == AnyEncoderTypeEnum.AnyVsgJpeg)
            {
                menu.MenuItems.Add(Resource.AnyVsgJpegEncoderMenuEdit, (sender, eventArgs) => OnEditVsgAnyEncoder(LiveConnectModeEnum.Vsg));
            }

            if (encoder.AnyEncoderType == AnyEncoderTypeEnum.AnyVsgRtsp)
            {
                menu.MenuItems.Add(Resource.AnyVsgRtspEncoderMenuEdit, (sender, eventArgs) => OnEditVsgAnyEncoder(LiveConnectModeEnum.Rtsp));
            }

            // Authenticate is offered only for pingable encoders, while the webpage item is always
            // added.
            if (encoder.IsPingable)
            {
                menu.MenuItems.Add(Resource.AnyEncoderMenuAuthenticate, Authenticate);
            }

            menu.MenuItems.Add(Resource.AnyEncoderMenuShowWebpage, ShowWebpage);

            foreach (MenuItem v in menu.MenuItems)
            {
                // All items share merge order -5, which sets their placement when this menu is
                // merged with others.
                v.MergeOrder = -5;
            }

            return menu;
        }

        private void OnEditVsgAnyEncoder(LiveConnectModeEnum vsgProtocol)
        {
            IViewModel viewModel = repositoryAdapter.CreateViewModelForEdit(encoder, vsgProtocol);

            var dialog = new EditDeviceDialog(viewModel);

            // Changes reach the repository only on OK, through Commit; a cancelled dialog never
            // calls Commit.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                viewModel.Commit();
                MenuProviderFactory.RaiseUpdateEvent();
            }
        }

        private void Authenticate(object sender, EventArgs e)
        {
            // The dialog gets a new credential built from the stored user name and password. That
            // same object is put on the encoder only on OK, after which the tree is refreshed and
            // the device re-pinged with it.
            var credentials = new System.Net.NetworkCredential(encoder.Credentials.UserName, encoder.Credentials.Password);

            var dialog = new PasswordDialog(credentials);

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                encoder.Credentials = credentials;
                MenuProviderFactory.RaiseUpdateEvent(encoder);
                deviceStatePinger.PingDevice(new DeviceData(encoder));
            }
        }

        private void ShowWebpage(object sender, EventArgs e)
        {
            var url = new DeviceUrl(encoder.NetworkAddress);
            // For example, a parsed host part "cam" with path "live" opens "cam/live", and with no
            // path only "cam" is used. The scheme is always https.
            string networkAddress = string.IsNullOrEmpty(url.Path) ? url.NetworkAddress : $"{url.NetworkAddress}/{url.Path}";
            Vms.Client.Shared.WebBrowserWrapper.WebBrowserWrapper.ShowPage("https", networkAddress);
        }
    }
}
