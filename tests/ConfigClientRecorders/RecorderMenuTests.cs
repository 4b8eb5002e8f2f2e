/*
 * Exercises the DVR and NVR add menus on a file-backed configuration. WithConfiguration builds the
 * wiring from the shipped Bootstrap.xml with GuiApplication swapped for TestGuiApplication, then
 * registers the packages. It opens storage in a temporary folder, begins a transaction and routes
 * ObjectRepositoryAccess to the test's broker until the test body ends. WhenShown lets a test
 * answer a modal dialog: it waits on Application.Idle for a form with a given type name and runs
 * an action on it once. MiscDevicesExtensionTests reuses both helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.VideoSDK.Device;
using Ixdalin.Vms.Client.ConfigClient;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.DvrUIControls;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientRecorders
{
    /// <summary>
    /// The DVR (101) and NVR (106) menus with P4's Bootstrap wiring (size checker, address validator factory) and
    /// the test's broker as the configuration; the DVR is a stand-in video SDK device on 127.0.0.1.
    /// </summary>
    public class RecorderMenuTests
    {
        [Fact]
        public void Add_DVR_scans_the_recorder_into_the_configuration_and_rescan_adds_new_inputs()
        {
            // The device is registered before the menu click, and the finally clears it so later
            // tests do not find it.
            Sta.Run(() => WithConfiguration(broker =>
            {
                var device = StandInDevices.Add(new DeviceInfo { IPAddress = "127.0.0.1", Name = "DVR", ProgID = "DvrProxy" });
                device.Password = "pw";
                device.VideoInputs.Add(new VideoInput(1, "Gate"));
                device.AlarmInputs.Add(new AlarmInput(1, "Door"));
                device.Relays.Add(new Relay(1, "Siren"));
                try
                {
                    // The validator is created for this broker and used both by the add menu and
                    // by the rescan menu further down.
                    var validator = ServiceProvider.GetObject<INetworkAddressValidatorFactory>().Create(broker);
                    var menu = new DvrServerAdapterMenu(null, ServiceProvider.GetObject<IConfigSizeChecker>(), broker, validator);
                    WhenShown("DvrSettings", dialog =>
                    {
                        dialog.Controls.Find("tbNetworkAddress", true).Single().Text = "127.0.0.1";
                        dialog.Controls.Find("tbUsername", true).Single().Text = "admin";
                        dialog.Controls.Find("tbPassword", true).Single().Text = "pw";
                        ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
                    });
                    // Menu(null) gives the add menu; the click returns only after the dialog
                    // answered above has closed.
                    menu.Menu(null).MenuItems.Cast<MenuItem>().Single(i => i.Text == "Add DVR").PerformClick();

                    var dvr = broker[typeof(DvrServerDeviceDataObject)].Cast<DvrServerDeviceDataObject>().Single();
                    Assert.Equal("DVR (127.0.0.1)", dvr.DisplayName);
                    Assert.Equal("admin", dvr.UserName);
                    Assert.Equal("DvrProxy", dvr.ProgId);
                    Assert.Equal("Gate", dvr.Cameras.Cast<DvrCameraDataObject>().Single().DisplayName);
                    Assert.Equal(1, dvr.Inputs.Count);
                    Assert.Equal(1, dvr.Relays.Count);

                    // The second input "Yard" is added only to the device, so the rescan is
                    // expected to add camera 2 while keeping camera 1.
                    device.VideoInputs.Add(new VideoInput(2, "Yard"));
                    var editor = new RecordingEditor();
                    // Registered before the click so the test can see which object the rescan
                    // activates.
                    EditorProviderFactory.Instance.RegisterProvider(typeof(DvrServerDeviceDataObject), editor);
                    // The first item of the DVR's own menu is the one clicked.
                    new DvrServerMenu(validator).Menu(dvr).MenuItems[0].PerformClick();
                    Assert.Equal(new[] { 1, 2 }, dvr.Cameras.Cast<DvrCameraDataObject>().Select(c => c.VideoInputNumber).OrderBy(n => n));
                    Assert.Same(dvr, editor.Activated);
                }
                finally
                {
                    StandInDevices.Clear();
                }
            }));
        }

        [Fact]
        public void A_DVR_that_does_not_answer_is_not_added_and_its_error_is_shown()
        {
            Sta.Run(() => WithConfiguration(broker =>
            {
                var validator = ServiceProvider.GetObject<INetworkAddressValidatorFactory>().Create(broker);
                var menu = new DvrServerAdapterMenu(null, ServiceProvider.GetObject<IConfigSizeChecker>(), broker, validator);
                WhenShown("DvrSettings", dialog =>
                {
                    dialog.Controls.Find("tbNetworkAddress", true).Single().Text = "127.0.0.2";
                    ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
                });
                bool shown = false;
                // Registered before the click, like the settings dialog, since both forms open
                // during it.
                WhenShown("MessageBoxForm", message => { shown = true; message.Close(); });
                menu.Menu(null).MenuItems.Cast<MenuItem>().Single(i => i.Text == "Add DVR").PerformClick();

                Assert.Empty(broker[typeof(DvrServerDeviceDataObject)].Cast<object>());
                Assert.True(shown);
            }));
        }

        [Fact]
        public void Add_NVR_puts_an_NVR_named_after_its_address_into_the_configuration_once()
        {
            Sta.Run(() => WithConfiguration(broker =>
            {
                var menuType = typeof(NvrEditor).Assembly.GetType("Ixdalin.Vms.Config.NVRAdapterMenu");
                // The menu type is looked up by name and created with a non-public parameterless
                // constructor allowed.
                var menu = (Ixdalin.Controls.Toolkit.MenuProvider)Activator.CreateInstance(menuType, true);
                // Adds the same address twice. Only the second pass expects a message box, which
                // is closed, and the final assertion expects a single NVR.
                for (int i = 0; i < 2; i++)
                {
                    WhenShown("NetworkAddressForm", dialog =>
                    {
                        dialog.Controls.Find("networkAddress", true).Single().Text = "10.0.0.30";
                        ((Button)dialog.Controls.Find("okBtn", true).Single()).PerformClick();
                    });
                    if (i == 1) WhenShown("MessageBoxForm", message => message.Close());
                    menu.Menu(null).MenuItems.Cast<MenuItem>().Single(item => item.Text == "Add NVR").PerformClick();
                }

                // The NVR type is looked up by name in the repository assembly and read back as
                // RecorderDataObject.
                var nvrType = typeof(RecorderDataObject).Assembly.GetType("ObjectRepository.Packages.Nvr.NVRDataObject");
                var nvr = broker[nvrType].Cast<RecorderDataObject>().Single();
                Assert.Equal("NVR (10.0.0.30)", nvr.DisplayName);
            }));
        }

        private class RecordingEditor : Ixdalin.HostApplication.Api.IDeviceEditor
        {
            /// <summary>
            /// Holds the first object passed to OnActivate; the other callbacks do nothing and
            /// return 0.
            /// </summary>
            public object Activated;
            public Control Editor => null;
            public Guid HelpId => Guid.Empty;
            public Ixdalin.HostApplication.Api.EditorActionResult OnActivate(System.Collections.IList objects) { Activated = objects[0]; return 0; }
            public Ixdalin.HostApplication.Api.EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance) => 0;
            public Ixdalin.HostApplication.Api.EditorActionResult OnDeActivate() => 0;
            public Ixdalin.HostApplication.Api.EditorActionResult OnAccept() => 0;
            public Ixdalin.HostApplication.Api.EditorActionResult OnCancel() => 0;
        }

        /// <summary>Runs the action on the first open form of the type name once the message loop is idle.</summary>
        internal static void WhenShown(string formType, Action<Form> action)
        {
            EventHandler handler = null;
            // While no form of that name is open, the handler keeps waiting. It removes itself
            // before calling the action, so the action runs once even if it opens further forms.
            handler = (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType);
                if (dialog == null) return;
                Application.Idle -= handler;
                action(dialog);
            };
            Application.Idle += handler;
        }

        internal static void WithConfiguration(Action<ObjectBroker> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "rec_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The shipped wiring is read from four folders above the test's base directory, under
            // 340_ConfigClient.
            XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            // Every shipped object is kept except GuiApplication, which is replaced by
            // TestGuiApplication from the Ixdalin.Tests assembly.
            new XDocument(new XElement("objects",
                shipped.Root.Elements("object").Where(o => (string)o.Attribute("id") != "GuiApplication"),
                new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            // Saved before the override so the finally can restore it even when the test fails.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(DvrPackage).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    // The transaction stays open for the whole test body.
                    broker.Transaction.Begin();
                    // Redirects ObjectRepositoryAccess to a transparent proxy of a BrokerAccess
                    // over this broker, so code that goes through the shared access works on this
                    // test's configuration.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        test(broker);
                    }
                    finally
                    {
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            // Deleted only after the using blocks have disposed the broker and the storage.
            Directory.Delete(dir, true);
        }
    }
}
