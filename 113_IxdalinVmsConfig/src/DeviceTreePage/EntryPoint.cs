/*
 * Hooks the device-tree configuration page into the host. The static Entry method forwards each
 * host message to one shared instance through the base ProcessEntryPoint. OnLoad gets the page's
 * collaborators from the IoC service provider, mostly by registration name, and builds the
 * DeviceTreeConfigurationPage. It then registers an editor for the device-tree root and two
 * commands before calling the base load. RegisterConfigControls returns the page built in OnLoad,
 * so the page must exist before it is called.
 */
#region usings

using Ixdalin.Controls.Toolkit;

using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;

using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.DeviceTreePage.Unmanaged;
using Ixdalin.Vms.Config.InitialScan;
using Ixdalin.Vms.Config.TreeNodeEditing;
using Ixdalin.Vms.Config.VcsConfigurator;
using Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword;
using Ixdalin.Vms.Config.VcsConfigurator.View;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.PortAllocation;
using ObjectRepository;

#endregion

namespace Ixdalin.Vms.Config.DeviceTreePage
{
    internal class EntryPoint : Ixdalin.Vms.Config.Core.EntryPoint
    {
        /// <summary>
        /// The one shared instance used by Entry. The private constructor means no other instance
        /// can be created.
        /// </summary>
        internal static EntryPoint instance = new EntryPoint();
        private DeviceTreeConfigurationPage deviceTreePage;

        private EntryPoint()
        {
        }

        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            // The message and data go to the base class, and its result is returned to the host
            // unchanged.
            return instance.ProcessEntryPoint(msg, data);
        }

        /// <summary>
        /// Stays null until OnLoad has built the page.
        /// </summary>
        internal DeviceTreeConfigurationPage Page { get { return deviceTreePage; } }

        protected override bool OnLoad(object data)
        {
            // Each string is the key of a service-provider registration, so renaming a
            // registration means changing the matching string here.
            var ipConfigDialogFactory = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<IIpConfigDialogFactory>("IpConfigDialogFactory");
            IPortMappingManager portMappingManager = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<IPortMappingManager>
                ("PortMappingManager");
            IMirroredVrmManager mirroredVrmManager = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<IMirroredVrmManager>
                ("MirroredVrmManager");
           DataChangedNotifier dataChangedNotifier =
                Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<DataChangedNotifier>(
                    "DeviceEditorDataChangedNotifier");
            MenuProvider  menuProvider= Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<MenuProvider>
                ("VrmChangePoolMenu");
            var vrmVersionChecker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<IVrmVersionChecker>
                ("VrmVersionChecker");
            var treeNodeEditInfoProvider = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ITreeNodeEditInfoProvider>
               ("TreeNodeEditingForPowerViewer");
            ObjectBroker objectBroker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ObjectBroker>
                ("LatestBroker");
            // Whether this is a PowerViewer configuration is worked out once from the latest
            // broker and passed to the page as a plain flag.
            bool powerViewerConfiguration = ObjectRepository.Packages.PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker);
            MenuProvider replaceDeviceMenuProvider = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<MenuProvider>
                ("VrmReplaceDeviceMenu");
            var sofwareVersionChecker = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ICheckSoftwareVersion>
                ("VsgSoftwareVersionChecker");
            // Unlike the other lookups, this one is resolved by type alone, without a name.
            var capabilitiesUpdaterFactory = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<CapabilitiesUpdaterFactory>();
            // The two pinger keys come from nameof on the concrete pinger classes, so their
            // registrations must use those class names.
            IDeviceStatePinger deviceStatePinger = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<IDeviceStatePinger>
                (nameof(DeviceTreeDeviceStatePinger));
            IServiceStatePinger serviceStatePinger = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<IServiceStatePinger>
                (nameof(DeviceTreeServiceStatePinger));
            var snmpTrapConfigProvider = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ISnmpTrapConfigurationProvider>
                ("SnmpTrapConfigurationProvider");
            // The page gets every collaborator through its constructor, in this fixed argument
            // order.
            deviceTreePage = new DeviceTreeConfigurationPage(
                ipConfigDialogFactory, portMappingManager, mirroredVrmManager,dataChangedNotifier, menuProvider, vrmVersionChecker, treeNodeEditInfoProvider,
                powerViewerConfiguration, replaceDeviceMenuProvider, sofwareVersionChecker, capabilitiesUpdaterFactory, deviceStatePinger, serviceStatePinger,
                snmpTrapConfigProvider);
            // Maps the root node's runtime type, by its full name, to RootEditor, which is given
            // as an assembly-qualified type name string.
            EditorProviderFactory.Instance.RegisterProvider(DeviceTree.DeviceTree.Root.GetType().FullName, typeof(RootEditor).AssemblyQualifiedName);

            // Each load registers new instances of both commands with the host's command manager.
            HostApplication.GuiHost.GuiHost.CommandMgr.RegisterCommand(new InitialDeviceScanCommand());
            HostApplication.GuiHost.GuiHost.CommandMgr.RegisterCommand(new DefaultPasswordCommand());
            // The base load runs last, after the page and all registrations are in place.
            return base.OnLoad(data);
        }

        protected override bool OnUnload(object data)
        {
            // Returns false and does not undo the registrations or release the page.
            return false;
        }

        protected override ConfigurationControl[] RegisterConfigControls()
        {
            // The page is the only control. If OnLoad has not run yet, the array holds a single
            // null element.
            return new ConfigurationControl[] { deviceTreePage };
        }
    }
}
