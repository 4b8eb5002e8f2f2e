/*
 * Plugs the live-only branch into the configuration client's device tree when the extension loads.
 * The static Entry method forwards each host message to one private instance, whose OnLoad does
 * the work. OnLoad pulls services from the service provider by name and adds the live-only
 * structure node under the tree root. It then registers editors and context menus for that node
 * and for the generic encoder and camera data objects. The node is built from the plain
 * configuration alone, while its menu gets both the plain and the ONVIF configuration. Unloading
 * does nothing and reports success.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.TreeNodeEditing;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RepositoryAdapter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using Ixdalin.Vms.Shared.PowerViewer;
using ObjectRepository;
using ObjectRepository.Packages.Vcs;
using IDeviceEditor = Ixdalin.HostApplication.Api.IDeviceEditor;

namespace Ixdalin.Vms.Config
{
    public class LiveOnlyEntryPoint : EntryPoint
    {
        /// <summary>
        /// Only this instance exists, because the constructor is private.
        /// </summary>
        private static readonly LiveOnlyEntryPoint instance = new LiveOnlyEntryPoint();

        private LiveOnlyEntryPoint()
        {
        }

        /// <summary>
        /// Host-facing static entry; all handling goes through the base class's ProcessEntryPoint
        /// on the shared instance.
        /// </summary>
        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            return instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            var liveOnlyDeviceConfiguration = ServiceProvider.GetObject<LiveOnlyDeviceConfiguration>("LiveOnlyDeviceConfiguration");
            var liveOnlyOnvifDeviceConfiguration = ServiceProvider
                    .GetObject<LiveOnlyDeviceConfiguration>("LiveOnlyOnvifDeviceConfiguration");
            var scanWizard = ServiceProvider.GetObject<IScanWizard>();
            var deviceStatePinger = ServiceProvider.GetObject<IDeviceStatePinger>("DeviceTreeDeviceStatePinger");
            var networkAddressValidator = ServiceProvider
                   .GetObject<INetworkAddressValidator>("NetworkAddressValidator");
            var dataChangedNotifier = ServiceProvider
                   .GetObject<DataChangedNotifier>("DeviceEditorDataChangedNotifier");
            var repositoryAdapter = ServiceProvider
                   .GetObject<AnyEncoderRepositoryAdapter>("AnyEncoderRepositoryAdapter");
            var objectBroker = ServiceProvider.GetObject<ObjectBroker>("LatestBroker");
            var treeNodeEditInfoProviderForPowerViewer = ServiceProvider
                   .GetObject<ITreeNodeEditInfoProvider>("TreeNodeEditingForPowerViewer");

            // The node lists the configuration's AllDevices, which is unfiltered, so it shows
            // every device in the structure object and not only the plain kind.
            var liveOnlyDevicesNode = liveOnlyDeviceConfiguration.CreateLiveOnlyDeviceTreeStructureNode();

            DeviceTree.DeviceTree.Root.AddNode(liveOnlyDevicesNode);

            // The node editor is registered by its assembly-qualified type name, while the two
            // data-object editors below are registered as ready-made instances.
            EditorProviderFactory.Instance.RegisterProvider(
                typeof(LiveOnlyStructureNode).FullName,
                typeof(LiveOnlyAdapterEditor).AssemblyQualifiedName);
            EditorProviderFactory.Instance.RegisterProvider(
                typeof(AnyEncoderDataObject).FullName,
                new AnyEncoderDeviceEditor(objectBroker, networkAddressValidator, dataChangedNotifier));
            EditorProviderFactory.Instance.RegisterProvider(
                typeof(AnyCameraDataObject).FullName,
                new AnyCameraDeviceEditor());

            MenuProviderFactory.MenuProvider.Add(
                typeof(LiveOnlyStructureNode),
                new LiveOnlyAdapterMenu(liveOnlyDeviceConfiguration, liveOnlyOnvifDeviceConfiguration, scanWizard));
            MenuProviderFactory.MenuProvider.Add(
                typeof(AnyEncoderDataObject),
                new AnyEncoderMenu(deviceStatePinger, repositoryAdapter, treeNodeEditInfoProviderForPowerViewer));

            // Returning true reports a successful load to the base class.
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
