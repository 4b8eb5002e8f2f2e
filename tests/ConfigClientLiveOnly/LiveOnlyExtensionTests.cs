/*
 * Tests the live-only extension through a class fixture that loads it once into a temporary broker
 * holding a live-only structure object and the system settings, with the deployed Bootstrap.xml
 * pushed as the IoC context. The tests drive the extension through its menus. Before each click
 * they register a WhenShown action, because the item's handler waits in the add/edit device
 * dialog; the action types into text boxes, writes their bindings and clicks buttons. Saved names
 * are read through a second broker over the fixture's storage. All tests share the broker and the
 * loaded extension, so devices added by one test remain for the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.View;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;
using AnyEncoderTypeEnum = Ixdalin.Cctv.DeviceApi.AnyEncoderTypeEnum;

namespace Ixdalin.Tests.ConfigClientLiveOnly
{
    /// <summary>
    /// The live-only extension (103) as P4 loads it: P4's wiring (Bootstrap.xml) and a pinger for the name the
    /// extension asks for (no part implements one), its assembly in a plug-in list loaded by the host's loader, the
    /// configuration the test's broker. Its menus open the add/edit device dialog, which the test fills in.
    /// </summary>
    public class LiveOnlyExtensionTests : IClassFixture<LiveOnlyExtensionTests.Loaded>
    {
        private readonly Loaded loaded;

        /// <summary>
        /// xunit creates the fixture once for the class and passes the same instance to every test.
        /// </summary>
        public LiveOnlyExtensionTests(Loaded loaded)
        {
            this.loaded = loaded;
        }

        [Fact]
        public void Added_live_only_device_shows_under_the_node_and_a_changed_name_is_saved()
        {
            Sta.Run(() =>
            {
                var broker = loaded.Broker;
                // Registered before the click; the dialog gets a name and an address, then OK.
                WhenShown(dialog => { Type(dialog, "displayNameTextBox", "Entrance"); Type(dialog, "networkAddressTextBox", "10.0.0.7"); Click(dialog, "okButton"); });
                Item(loaded.Node, "Add ONVIF encoder...").PerformClick();
                // The ONVIF device added through the node's menu must appear in the node's extent.
                Assert.Contains("Entrance", loaded.Node.Extent(broker).OfType<OnvifEncoderDataObject>().Select(d => d.DisplayName));

                // This device is added straight into the structure object, without a dialog, so it
                // can then be renamed through its own menu.
                var encoder = AddVsgEncoder(broker, "Lobby");
                WhenShown(dialog => { Type(dialog, "displayNameTextBox", "Lobby north"); Click(dialog, "okButton"); });
                Item(encoder, "Edit parameter description...").PerformClick();

                // The commit writes the changes to storage; a new transaction begins at once so
                // the shared broker stays usable by later tests.
                broker.Transaction.Commit();
                broker.Transaction.Begin();
                // A broker of its own reads what the save put into the storage.
                using (var saved = new ObjectBroker(loaded.Storage))
                {
                    saved.Transaction.Begin();
                    var names = saved[typeof(LiveOnlyStructureDataObject)].GetFirst<LiveOnlyStructureDataObject>().LiveOnlyDevicesList().Select(d => d.DisplayName).ToList();
                    Assert.Contains("Entrance", names);
                    Assert.Contains("Lobby north", names);
                    // "Lobby" is gone, so the edit renamed the existing device instead of adding a
                    // second one.
                    Assert.DoesNotContain("Lobby", names);
                }
            });
        }

        [Fact]
        public void Name_the_validator_refuses_shows_its_message_and_saves_nothing()
        {
            Sta.Run(() =>
            {
                var encoder = AddVsgEncoder(loaded.Broker, "Garage");
                // These start at values the assertions reject, so the test fails if the dialog
                // never appeared.
                bool okEnabled = true;
                string message = null;
                WhenShown(dialog =>
                {
                    // A single space is the input the validator refuses, which disables OK and
                    // shows its message.
                    Type(dialog, "displayNameTextBox", " ");
                    okEnabled = dialog.Controls.Find("okButton", true).Single().Enabled;
                    message = dialog.Controls.Find("messageLabel", true).Single().Text;
                    // PerformClick does nothing on a disabled button, so OK saves nothing; Cancel
                    // then closes the dialog.
                    Click(dialog, "okButton");
                    Click(dialog, "cancelButton");
                });
                Item(encoder, "Edit parameter description...").PerformClick();

                Assert.False(okEnabled);
                Assert.Equal("Enter a name.", message.Trim());
                // The refused name never reached the device.
                Assert.Equal("Garage", encoder.DisplayName);
            });
        }

        [Fact]
        public void In_a_viewer_only_configuration_the_node_offers_no_onvif_items()
        {
            // The mode is switched on the shared settings object and switched back in finally, so
            // later tests see a normal configuration.
            var settings = loaded.Broker.GetFirst<SystemSettingsDataObject>();
            settings.IsPowerViewerInstallationMode = true;
            try
            {
                // The menu is built on each call, so it reflects the setting as it is now.
                var items = ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(loaded.Node).MenuItems.Cast<MenuItem>().Select(i => i.Text).ToList();
                Assert.Contains("Add Ixdalin encoder...", items);
                Assert.DoesNotContain("Add ONVIF encoder...", items);
                Assert.DoesNotContain("Scan ONVIF encoders...", items);
            }
            finally
            {
                settings.IsPowerViewerInstallationMode = false;
            }
        }

        private static AnyEncoderDataObject AddVsgEncoder(ObjectBroker broker, string name)
        {
            // A VsgJpeg encoder addressed by a snapshot URL; nothing here contacts that address.
            var encoder = new AnyEncoderDataObject { AnyEncoderType = AnyEncoderTypeEnum.VsgJpeg, DisplayName = name, NetworkAddress = "http://10.0.0.8/snap.jpg" };
            // The device is added through the first structure object's AddLiveOnlyDevice, the same
            // list the saved names are read from.
            broker[typeof(LiveOnlyStructureDataObject)].GetFirst<LiveOnlyStructureDataObject>().AddLiveOnlyDevice(encoder);
            return encoder;
        }

        private static MenuItem Item(object nodeObject, string text)
        {
            Menu menu = ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(nodeObject);
            // Single() fails if the item is missing or appears twice in the menu.
            return menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text);
        }

        private static void Type(Form dialog, string box, string text)
        {
            var textBox = (TextBox)dialog.Controls.Find(box, true).Single();
            textBox.Text = text;
            // Setting Text alone does not write bound values until validation; WriteValue pushes
            // each binding now, so the dialog sees the typed text before a button is clicked.
            foreach (System.Windows.Forms.Binding binding in textBox.DataBindings)
            {
                binding.WriteValue();
            }
        }

        private static void Click(Form dialog, string button)
        {
            ((Button)dialog.Controls.Find(button, true).Single()).PerformClick();
        }

        /// <summary>Acts on the add/edit device dialog once it shows (the menu item's handler waits in it).</summary>
        private static void WhenShown(Action<EditDeviceDialog> act)
        {
            // A Windows Forms timer ticks on this thread's message loop, so it fires while the
            // dialog's own loop is running.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Only a visible dialog is acted on.
                var dialog = Application.OpenForms.OfType<EditDeviceDialog>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    // Disposed before acting, so the action runs only once.
                    timer.Dispose();
                    act(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The extension loaded once (what it registers stays registered) on the test's configuration, which holds
        /// the live-only devices' node object and the system settings.
        /// </summary>
        public sealed class Loaded : IDisposable
        {
            /// <summary>
            /// Read when the fixture is created, before the constructor overrides global access.
            /// </summary>
            private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            private readonly XmlBatchLoader loader = new XmlBatchLoader();

            public Loaded()
            {
                Dir = Path.Combine(Path.GetTempPath(), "liveonly103_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Dir);
                // The core packages and the encoder types' packages are registered before the
                // storage is opened and objects are created.
                RegisterCorePackages.Register();
                TypeManager.RegisterPackages(typeof(AnyEncoderDataObject).Assembly);
                TypeManager.RegisterPackages(typeof(OnvifEncoderDataObject).Assembly);
                Storage.Open(Path.Combine(Dir, "elements.gartevo"));
                Broker = new ObjectBroker(Storage);
                Broker.Transaction.Begin();
                // The extension's node works on this structure object, and the tests add devices
                // to it.
                Broker.Add(new LiveOnlyStructureDataObject());
                // Installs the SystemSettingsDataObject that the viewer-only test toggles.
                new SystemSettingsPackage().Install(Broker);
                ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(Broker).GetTransparentProxy());

                // This is the deployed Bootstrap.xml under the output directory's
                // Wiring/ConfigClient, pushed unchanged.
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[]
                {
                    "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "ConfigClient", "Bootstrap.xml")
                });
                // An empty root, so after loading the extension's node is its single child.
                DeviceTree.Root = new DeviceTreeStructureNode("Devices", null);
                // 103 leaves its menus registered when unloaded (as its code says): drop those an earlier test's loading left.
                MenuProviderFactory.MenuProvider.Remove(typeof(LiveOnlyStructureNode));
                MenuProviderFactory.MenuProvider.Remove(typeof(AnyEncoderDataObject));
                string list = Path.Combine(Dir, "ConfigClientPlugins.xml");
                File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(LiveOnlyEntryPoint).Assembly.Location + "\" /></PlugIns>");
                // Loading happens after the leftover menus have been removed, so the registrations
                // come from this load only.
                loader.Load(list);

                // The node is kept for all tests, and its type and display name are checked here
                // once.
                Node = DeviceTree.Root.Nodes.Single();
                Assert.IsType<LiveOnlyStructureNode>(Node);
                Assert.Equal("Encoders/Decoders", Node.DisplayName);
            }

            public string Dir { get; }

            /// <summary>
            /// Created inline, so it already exists when the constructor opens it.
            /// </summary>
            public StorageManager Storage { get; } = new StorageManager(new FileStorage());

            public ObjectBroker Broker { get; }

            public DeviceTreeNode Node { get; }

            /// <summary>
            /// The extension is unloaded first, then the globals are reset, then the broker and
            /// storage are disposed, and finally the directory is deleted.
            /// </summary>
            public void Dispose()
            {
                loader.Unload();
                DeviceTree.Root = null;
                ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                Broker.Dispose();
                Storage.Dispose();
                Directory.Delete(Dir, true);
            }
        }
    }
}
