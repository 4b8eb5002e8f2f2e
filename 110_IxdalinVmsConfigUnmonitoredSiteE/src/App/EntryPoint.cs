/*
 * Adds unmonitored-site support to the configuration client when the runtime loads this extension.
 * The runtime calls the static Entry method, which forwards every message to one shared instance.
 * On load, that instance gets an address validator factory and a named data-changed notifier from
 * the service provider. It then adds a structure node to the device tree root and registers menus
 * and editors, keyed by the node type or by a data object type. Menu and editor registration each
 * build their own validator from the latest object repository access, and unloading does nothing.
 */
using System.Diagnostics.CodeAnalysis;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.App;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions.App
{
    public class EntryPoint : Ixdalin.RuntimeExtension.EntryPoint
    {
        /// <summary>
        /// The one instance that receives every Entry call, so load and unload reach the same
        /// object.
        /// </summary>
        private static readonly EntryPoint EntryPointInstance = new EntryPoint();
        /// <summary>
        /// Key passed to GetObject to select the notifier that both device editors share.
        /// </summary>
        private const string DeviceEditorDataChangedNotifierId = "DeviceEditorDataChangedNotifier";

        public static EntryPoint Instance
        {
            get
            {
                return EntryPointInstance;
            }
        }

        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            return Instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            var networkAddressValidatorFactory = ServiceProvider.GetObject<INetworkAddressValidatorFactory>();
            var dataChangedNotifier = ServiceProvider.GetObject<DataChangedNotifier>(DeviceEditorDataChangedNotifierId);

            // The node goes into the tree first; menus and editors are then registered for its
            // type and for the site and network device object types.
            RegisterStructureNode();
            RegisterMenus(networkAddressValidatorFactory);
            RegisterEditors(networkAddressValidatorFactory, dataChangedNotifier);

            // No step result is checked, so a completed load always reports true.
            return true;
        }

        protected override bool OnUnload(object data)
        {
            // Nothing added in OnLoad is taken out here.
            return true;
        }

        private static void RegisterStructureNode()
        {
            DeviceTree.DeviceTree.Root.AddNode(new UnmonitoredSitesStructureNode());
        }

        private static void RegisterMenus(INetworkAddressValidatorFactory networkAddressValidatorFactory)
        {
            // Both structure-node menus get the object broker directly, while the site device menu
            // gets only a validator built from that broker.
            var menuProvider = MenuProviderFactory.MenuProvider;
            var objectBroker = ObjectRepositoryAccess.Latest;
            var networkAddressValidator = networkAddressValidatorFactory.Create(objectBroker);

            menuProvider.Add(typeof(UnmonitoredSitesStructureNode), new UnmonitoredSitesAdapterMenu(objectBroker));
            menuProvider.Add(typeof(UnmonitoredSitesStructureNode), new UnmonitoredSiteImportConfigurationMenu(objectBroker));
            menuProvider.Add(typeof(ObjectRepository.Packages.OtherDevices.UnmonitoredSites.UnmonitoredSiteDataObject), new UnmonitoredSiteDeviceMenu(networkAddressValidator));
        }

        private static void RegisterEditors(
            INetworkAddressValidatorFactory networkAddressValidatorFactory,
            DataChangedNotifier dataChangedNotifier)
        {
            var objectBroker = ObjectRepositoryAccess.Latest;
            var networkAddressValidator = networkAddressValidatorFactory.Create(objectBroker);
            // Only the network device editor validates addresses; both device editors report
            // changes through the same notifier.
            var unmonitoredNetworkDeviceEditor = new UnmonitoredNetworkDeviceEditor(networkAddressValidator, dataChangedNotifier);
            var unmonitoredSiteDeviceEditor = new UnmonitoredSiteDeviceEditor(dataChangedNotifier);
            var editorRegistry = EditorProviderFactory.Instance;

            // The adapter editor handles the tree node itself, and each data object type gets its
            // own editor.
            editorRegistry.RegisterProvider(typeof(UnmonitoredSitesStructureNode), new UnmonitoredSitesAdapterEditor());
            editorRegistry.RegisterProvider(typeof(ObjectRepository.Packages.OtherDevices.UnmonitoredSites.UnmonitoredSiteDataObject), unmonitoredSiteDeviceEditor);
            editorRegistry.RegisterProvider(typeof(ObjectRepository.Packages.OtherDevices.UnmonitoredSites.UnmonitoredNetworkDeviceDataObject), unmonitoredNetworkDeviceEditor);
        }
    }
}
