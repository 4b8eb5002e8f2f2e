/*
 * Plugs intrusion-panel editing into the configuration host through one shared instance that the
 * host reaches via the static Entry method. On load it builds a set of dependencies once: the
 * object broker, an address validator bound to that broker, a named change notifier and a scan
 * service factory. It then passes them into the editor and menu registrations, so the device
 * editor and both menus share the same broker and scan factory. Unloading removes nothing.
 */
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using Ixdalin.Vms.Config.IntrusionPanelExtensions;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Shared.WebServices.Contracts.IntrusionPanelScan;
using ObjectRepository;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using ObjectRepository.Vms;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Config.IntrusionPanelExtensions.Resources;
using Ixdalin.Controls.Toolkit;
using System.Windows.Forms;
using Message = Ixdalin.RuntimeExtension.Message;


namespace Ixdalin.Vms.Config.IntrusionPanelExtensions.App
{
    public class IntrusionPanelEntryPoint : EntryPoint
    {
        /// <summary>
        /// Created once when the type initializes; the private constructor below keeps this the
        /// only instance.
        /// </summary>
        private static readonly IntrusionPanelEntryPoint EntryPoint = new IntrusionPanelEntryPoint();

        public static IntrusionPanelEntryPoint Instance => EntryPoint;

        private IntrusionPanelEntryPoint()
        {
        }

        static private void RegisterEditors(INetworkAddressValidator networkAddressValidator, DataChangedNotifier dataChangedNotifier, IntrusionPanelScanServiceFactory intrusionPanelScanServiceFactory, ObjectBroker broker)
        {
            // Registers these four editors by name pairs, mapping each data object's full type
            // name to the editor type's assembly-qualified name rather than to an object.
            EditorProviderFactory.Instance.RegisterProvider(typeof(IntrusionPanelDevicesRootDataObject).FullName, typeof(IntrusionPanelAdapterEditor).AssemblyQualifiedName);
            EditorProviderFactory.Instance.RegisterProvider(typeof(IntrusionPanelAreaDataObject).FullName, typeof(IntrusionPanelAreaDeviceEditor).AssemblyQualifiedName);
            EditorProviderFactory.Instance.RegisterProvider(typeof(IntrusionPanelPointDataObject).FullName, typeof(IntrusionPanelPointDeviceEditor).AssemblyQualifiedName);
            EditorProviderFactory.Instance.RegisterProvider(typeof(IntrusionPanelOutputDataObject).FullName, typeof(IntrusionPanelOutputDeviceEditor).AssemblyQualifiedName);
            EditorProviderFactory.Instance.RegisterProvider(typeof(IntrusionPanelDoorDataObject).FullName, typeof(IntrusionPanelDoorDeviceEditor).AssemblyQualifiedName);
            // The device editor is registered as a ready instance instead, because its constructor
            // needs the four dependencies built in OnLoad.
            EditorProviderFactory.Instance.RegisterProvider(typeof(IntrusionPanelDeviceDataObject), new IntrusionPanelDeviceEditor(networkAddressValidator, dataChangedNotifier, intrusionPanelScanServiceFactory, broker));
        }

        static private void RegisterMenus(INetworkAddressValidator networkAddressValidator, ObjectBroker broker, IntrusionPanelScanServiceFactory intrusionPanelScanServiceFactory)
        {
            // Menus are keyed by data object type: the devices root gets the menu that also takes
            // the address validator, while individual device nodes get the node menu.
            MenuProviderFactory.MenuProvider.Add(typeof(IntrusionPanelDevicesRootDataObject), new IntrusionPanelDeviceMenu(networkAddressValidator, broker, intrusionPanelScanServiceFactory));
            MenuProviderFactory.MenuProvider.Add(typeof(IntrusionPanelDeviceDataObject), new IntrusionPanelDeviceNodeMenu(intrusionPanelScanServiceFactory, broker));
        }

        [RxEntryPoint]
        static public bool Entry(Message msg, object data)
        {
            // Hands the host message and its data to the base class's ProcessEntryPoint on the
            // shared instance.
            return Instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            var broker = ObjectRepositoryAccess.Latest;
            var networkAddressValidatorFactory = ServiceProvider.GetObject<INetworkAddressValidatorFactory>();
            var networkAddressValidator = networkAddressValidatorFactory.Create(broker);
            // The notifier is fetched by this exact service name, so it must match the name it was
            // registered under.
            var dataChangedNotifier = ServiceProvider.GetObject<DataChangedNotifier>("DeviceEditorDataChangedNotifier");
            // Authentication data is read once here, so the scan factory keeps whatever
            // credentials were current at load time.
            var intrusionPanelScanServiceFactory =
                new IntrusionPanelScanServiceFactory(
                    GuiHost.Application.AuthenticationData);
            // Registration must follow the dependency setup above, since every registered editor
            // and menu captures these objects.
            RegisterEditors(networkAddressValidator, dataChangedNotifier, intrusionPanelScanServiceFactory, broker);
            RegisterMenus(networkAddressValidator, broker, intrusionPanelScanServiceFactory);
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
