/*
 * Supplies the context menu of the live-only adapter node: scan and add commands for Ixdalin and
 * ONVIF devices, split by a divider. Each item is added only if
 * VisibleInPowerViewerAttributeReader.ShouldBeActive accepts its handler delegate under the latest
 * repository access. The handlers carry VisibleInPowerViewer attributes, true on the Ixdalin
 * commands and false on the ONVIF ones. Add handlers ask a device configuration to create one
 * device and log whether it did. Scan handlers open the scan wizard with a device category. Every
 * scan and each successful add raise a tree update.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Shared.PowerViewer;
using log4net;
using ObjectRepository;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The context menu for the live only adapter node.
    /// </summary>
    class LiveOnlyAdapterMenu : Controls.Toolkit.MenuProvider
    {
        /// <summary>
        /// The Ixdalin configuration is used both to add single devices and to supply the feature
        /// data object handed to the scan wizard.
        /// </summary>
        private readonly ILiveOnlyDeviceConfiguration liveOnlyIxdalinDeviceConfiguration;
        /// <summary>
        /// Used only to create single ONVIF devices; the ONVIF scan still takes its feature data
        /// object from the Ixdalin configuration.
        /// </summary>
        private readonly ILiveOnlyDeviceConfiguration liveOnlyOnvifDeviceConfiguration;
        private readonly IScanWizard scanWizard;

        private static readonly ILog logger = LogManager.GetLogger(typeof(LiveOnlyAdapterMenu));

        public LiveOnlyAdapterMenu(ILiveOnlyDeviceConfiguration liveOnlyIxdalinDeviceConfiguration,
            LiveOnlyDeviceConfiguration liveOnlyOnvifDeviceConfiguration,
            IScanWizard scanWizard)
        {
            this.liveOnlyIxdalinDeviceConfiguration = liveOnlyIxdalinDeviceConfiguration;
            this.liveOnlyOnvifDeviceConfiguration = liveOnlyOnvifDeviceConfiguration;
            this.scanWizard = scanWizard;
        }

        public Menu Menu(object nodeObject)
        {
            var contextMenu = new ContextMenu();

            AddMenuItemImp(ref contextMenu, Resource.ScanLiveOnly, OnScanLiveOnlyIxdalinDevices);
            AddMenuItemImp(ref contextMenu, Resource.ScanLiveOnlyOnvif, OnScanLiveOnlyOnvifDevices);
            // The separator is added directly and skips the visibility filter, so it appears even
            // when every item around it is filtered out.
            contextMenu.MenuItems.Add("-");
            AddMenuItemImp(ref contextMenu, Resource.AddEncoder, OnAddLiveOnlyIxdalinDevice);
            AddMenuItemImp(ref contextMenu, Resource.AddOnvifEncoder, OnAddLiveOnlyOnvifDevice);

            foreach (MenuItem v in contextMenu.MenuItems)
            {
                // All items share merge order -5, which sets their placement when this menu is
                // merged with other menus.
                v.MergeOrder = -5;
            }

            return contextMenu;
        }

        /// <summary>
        /// Items go into the given menu in call order. A handler the reader rejects adds nothing
        /// and leaves no gap in the menu.
        /// </summary>
        private void AddMenuItemImp(ref ContextMenu contextMenu, string caption, EventHandler clickHandler)
        {
            if (!VisibleInPowerViewerAttributeReader.ShouldBeActive(clickHandler,
                ObjectRepositoryAccess.Latest))
            {
                return;
            }

            contextMenu.MenuItems.Add(caption, clickHandler);
        }

        [VisibleInPowerViewerAttribute(true)]
        private void OnAddLiveOnlyIxdalinDevice(object sender, System.EventArgs e)
        {
            // On success the tree is refreshed before the new device is logged. On failure only a
            // log line is written and no update is raised.
            if (liveOnlyIxdalinDeviceConfiguration.TryCreateLiveOnlyDevice(out Ixdalin.Cctv.DeviceApi.Config.IConfigurableEncoder liveOnlyDevice))
            {
                MenuProviderFactory.RaiseUpdateEvent();
                logger.InfoFormat("liveOnlyDevice successfully added: {0}", liveOnlyDevice);
            }
            else
            {
                logger.InfoFormat("no liveOnlyDevice added.");
            }
        }

        [VisibleInPowerViewerAttribute(false)]
        private void OnAddLiveOnlyOnvifDevice(object sender, System.EventArgs e)
        {
            // Same pattern as the Ixdalin add, but backed by the ONVIF configuration passed into
            // the constructor.
            if (liveOnlyOnvifDeviceConfiguration.TryCreateLiveOnlyDevice(out Ixdalin.Cctv.DeviceApi.Config.IConfigurableEncoder liveOnlyOnvifDevice))
            {
                MenuProviderFactory.RaiseUpdateEvent();
                logger.InfoFormat("liveOnlyOnvifDevice successfully added: {0}", liveOnlyOnvifDevice);
            }
            else
            {
                logger.InfoFormat("no liveOnlyOnvifDevice added.");
            }
        }

        [VisibleInPowerViewerAttribute(true)]
        private void OnScanLiveOnlyIxdalinDevices(object sender, System.EventArgs e)
        {
            // The update is raised right after Show returns, whatever the wizard did or added.
            scanWizard.Show(DeviceCategory.AnyEncoder, liveOnlyIxdalinDeviceConfiguration.RetrieveFeatureDataObject());
            MenuProviderFactory.RaiseUpdateEvent();
        }

        [VisibleInPowerViewerAttribute(false)]
        private void OnScanLiveOnlyOnvifDevices(object sender, System.EventArgs e)
        {
            // Passes the same feature data object as the Ixdalin scan; only the device category
            // differs.
            scanWizard.Show(DeviceCategory.AnyEncoderOnvif, liveOnlyIxdalinDeviceConfiguration.RetrieveFeatureDataObject());
            MenuProviderFactory.RaiseUpdateEvent();
        }
    }
}
