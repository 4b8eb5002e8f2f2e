/*
 * Builds the miscellaneous devices' part of the configuration device tree when the extension
 * loads. OnLoad adds five structure nodes under the tree's root. It then ties context menus to
 * node and data-object types and names an editor type for the Allegiant node. All service lookups
 * happen once, at load, through the service provider. The runtime reaches the class only through
 * the static Entry method, which forwards to one shared instance. Unload does nothing.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Config.AllegiantUIControls;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.DvrUIControls;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Adds the miscellaneous devices' nodes under the device tree's root (the POS/ATM and communication nodes, on
    /// which 107, 100 and 108 hang their menus by name, and the DVR and Allegiant nodes) and registers the DVR (101)
    /// and Allegiant (098) menus and editor, which hold no entry point of their own.
    /// </summary>
    public class MiscDevicesEntryPoint : Ixdalin.RuntimeExtension.EntryPoint
    {
        /// <summary>
        /// The one instance that Entry forwards every runtime message to; the private constructor
        /// keeps it the only one.
        /// </summary>
        private static readonly MiscDevicesEntryPoint entryPoint = new MiscDevicesEntryPoint();

        private MiscDevicesEntryPoint()
        {
        }

        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            // Each message the runtime sends to this attributed static method goes to the shared
            // instance's ProcessEntryPoint.
            return entryPoint.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            // With no root, no nodes are added, but the menu and editor registrations below still
            // run.
            if (DeviceTree.DeviceTree.Root != null)
            {
                DeviceTree.DeviceTree.Root.AddNode(new DvrStructureNode());
                DeviceTree.DeviceTree.Root.AddNode(new AllegiantStructureNode());
                DeviceTree.DeviceTree.Root.AddNode(new PosAndAtmMainStructureNode());
                DeviceTree.DeviceTree.Root.AddNode(new CommunicationStructureNode());
                // Unlike the other nodes, this one is given its display name from Resources here.
                DeviceTree.DeviceTree.Root.AddNode(new Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp.RMonAndSnmpNode(MiscDevices.Resources.RMonAndSnmpNodeName, null));
            }

            // Looked up once by registration name and shared by both DVR menus.
            var networkAddressValidator = ServiceProvider.GetObject<INetworkAddressValidator>("NetworkAddressValidator");
            // Menus are keyed by type: this one serves DvrStructureNode, and the next serves
            // DvrServerDeviceDataObject items.
            MenuProviderFactory.MenuProvider.Add(typeof(DvrStructureNode),
                new DvrServerAdapterMenu(ServiceProvider.GetObject<IScanWizard>(), ServiceProvider.GetObject<IConfigSizeChecker>(),
                    ServiceProvider.GetObject<ObjectBroker>("LatestBroker"), networkAddressValidator));
            MenuProviderFactory.MenuProvider.Add(typeof(DvrServerDeviceDataObject), new DvrServerMenu(networkAddressValidator));
            MenuProviderFactory.MenuProvider.Add(typeof(AllegiantStructureNode), new AllegiantAdapterMenu());
            // The editor is registered by name only: the node type's full name maps to the
            // editor's assembly-qualified name, and no editor is created here.
            EditorProviderFactory.Instance.RegisterProvider(typeof(AllegiantStructureNode).FullName, typeof(AllegiantAdapterEditor).AssemblyQualifiedName);
            return true;
        }

        protected override bool OnUnload(object data)
        {
            // Nodes and registrations made in OnLoad stay in place; this only reports success.
            return true;
        }
    }
}
