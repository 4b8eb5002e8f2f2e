/*
 * Runs the intrusion panel extension end to end across two application domains. PanelScanServer,
 * created through P1Domain, starts the user authentication and panel scan services from
 * CentralServer.xml over its own storage. PanelExtensionRun, created in a separate
 * "P4-IntrusionPanel" domain with the config client's configuration file, loads the extension,
 * adds a panel through its menu and dialog, changes the port in the editor, commits, and returns
 * what a fresh broker reads back, as lines of text. The scanned panel is described by a file in
 * the test directory. A second test calls the scan client's private Merge directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.Authentication;
using Ixdalin.Tests.WcfServices;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.IntrusionPanelExtensions;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.IntrusionPanelScan;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.OtherDevices;
using ObjectRepository.Packages.OtherDevices.IntrusionPanel;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientIntrusionPanel
{
    /// <summary>P1's side: the user authentication and the intrusion panel scan service as P1 wires them (217's wiring, 213's endpoints).</summary>
    public class PanelScanServer : MarshalByRefObject
    {
        /// <summary>
        /// The storage, broker and coordinator are kept from Start so Stop can shut down in reverse
        /// order: coordinator first, then broker, then storage.
        /// </summary>
        private StorageManager storage;
        private ObjectBroker broker;
        private IStartCoordinator coordinator;

        public void Start(string file, string panels)
        {
            // Set before any service starts, pointing at the directory that holds the .panel
            // files.
            Environment.SetEnvironmentVariable("INTRUSION_PANEL_STANDIN_DIR", panels);
            storage = new StorageManager(new FileStorage());
            storage.Open(file);
            broker = new ObjectBroker(storage);
            // Adds the account whose name and UserMaker.Password the P4 side sets as its
            // credentials, so authentication in this domain accepts them.
            UserMaker.AddAnna(broker);
            broker.Transaction.Begin();
            // Repository access in this domain now goes through a proxy over the server's broker.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new RepositoryAccess(broker).GetTransparentProxy());
            var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
            // The StartCoordinator's constructor argument is replaced so that only two services
            // start: UserAuthenticationService and IntrusionPanelScanServiceHost, separated by a
            // semicolon.
            wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                .SetAttributeValue("value", "UserAuthenticationService;IntrusionPanelScanServiceHost");
            wiring.Save(file + ".xml");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
            coordinator = ServiceProvider.GetObject<IStartCoordinator>();
            // PerformInit runs before PerformStartup.
            coordinator.PerformInit();
            coordinator.PerformStartup();
        }

        public void Stop()
        {
            // The coordinator is shut down before the broker and storage it depends on are
            // disposed.
            coordinator.PerformShutdown();
            broker.Dispose();
            storage.Dispose();
        }
    }

    /// <summary>
    /// P4's side: P4's wiring (Bootstrap.xml), the logged-on user's credentials, 102 in a plug-in list loaded by the
    /// host's loader; its "Intrusion Panel..." menu adds a panel through the dialog and the scan, its editor changes the
    /// port; returns what a broker of its own reads back from the storage.
    /// </summary>
    public class PanelExtensionRun : MarshalByRefObject
    {
        /// <summary>
        /// Runs inside the P4 domain and returns either the saved panel as lines, or a single line
        /// holding the first 1500 characters of an exception's text.
        /// </summary>
        public string[] Run(string dir)
        {
            string[] saved = null;
            // What it threw comes back as text: xunit's exceptions do not cross application domains.
            Sta.Run(() => { try {
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
                // Only these three objects are copied from the shipped Bootstrap.xml into the
                // wiring used here.
                var ids = new[] { "GuiApplication", "NetworkAddressValidatorFactory", "DeviceEditorDataChangedNotifier" };
                string wiring = Path.Combine(dir, "wiring.xml");
                new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => ids.Contains((string)o.Attribute("id"))))).Save(wiring);
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
                ConfigurationMode.SetIpConnection("127.0.0.1");
                // With this context installed, work posted to the current synchronization context
                // runs on this thread's message loop.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // The credentials are set by reflection on the host application, so calls to the
                // services authenticate as the user added on the server side.
                typeof(Ixdalin.HostApplication.ApiHost.Application).GetProperty("AuthenticationData")
                    .SetValue(GuiHost.Application, new AuthenticationData { new NetworkCredential("anna", UserMaker.Password) });
                // P4's main window (the dialogs open over it).
                typeof(GuiApplication).GetMethod("AddForm", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GuiHost.Application, new object[] { new Form() });

                RegisterCorePackages.Register();
                using (var storage = new StorageManager(new FileStorage()))
                {
                    // P4's own storage file, separate from the server's p1.gartevo, so the result
                    // must travel through the scan service.
                    storage.Open(Path.Combine(dir, "p4.gartevo"));
                    using (var broker = new ObjectBroker(storage))
                    {
                        broker.Transaction.Begin();
                        new OtherDevicesPackage().Install(broker);
                        // Repository access in this domain goes through a proxy over P4's broker.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new RepositoryAccess(broker).GetTransparentProxy());
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(IntrusionPanelDeviceEditor).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        // The root object as P4's device tree page gets it: among the children of the tree's root.
                        var root = new Ixdalin.Vms.Config.DeviceTree.DeviceTreeChildrenProvider(broker)
                            .Children(Ixdalin.Vms.Config.DeviceTree.DeviceTree.Root).OfType<IntrusionPanelDevicesRootDataObject>().Single();
                        // Registered before the menu click. The timer fires while the dialog runs,
                        // enters the address and the passcode "1234" (which matches the file's
                        // Password line), and clicks OK.
                        WhenShown("AddIntrusionPanelDialog", dialog =>
                        {
                            Find<TextBox>(dialog, "networkAddressTextBox").Text = "127.0.0.1";
                            Find<TextBox>(dialog, "passcodeTextBox").Text = "1234";
                            Find<Button>(dialog, "okButton").PerformClick();
                        });
                        Menu menu = ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(root);
                        // The click returns after the dialog has closed; Single() then requires it
                        // to have produced exactly one panel.
                        menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Intrusion Panel...").PerformClick();

                        var panel = root.IntrusionPanels.Single();
                        var editor = EditorProviderFactory.Instance.Editor(typeof(IntrusionPanelDeviceDataObject));
                        editor.OnActivate(new[] { panel });
                        // Only the up-down is changed and OnAccept is never called, yet the
                        // expected line ends in ":7710", so the value reaches the panel object
                        // directly.
                        Find<NumericUpDown>(editor.Editor, "networkPortUpDown").Value = 7710;
                        // The commit writes the panel to storage; a new transaction begins at once
                        // so the broker is in a transaction again afterwards.
                        broker.Transaction.Commit();
                        broker.Transaction.Begin();
                        loader.Unload();
                        // A second broker over the same storage sees only what the commit wrote.
                        using (var reader = new ObjectBroker(storage))
                        {
                            reader.Transaction.Begin();
                            var read = reader.GetFirst<IntrusionPanelDevicesRootDataObject>().IntrusionPanels.Single();
                            // The first line is name, address:port and type name. Then come the
                            // areas in number order, each with its points in number order, then
                            // keypads, outputs and doors. Area 3 with point 5, for example,
                            // becomes "3 Store: 5 Store window".
                            saved = new[] { read.DisplayName + " " + read.NetworkAddress + ":" + read.NetworkPort + " " + read.PanelTypeName }
                            .Concat(read.Areas.OrderBy(a => a.Number).Select(a => a.Number + " " + a.DisplayName + ": " + string.Join(", ", a.Points.OrderBy(p => p.Number).Select(p => p.Number + " " + p.DisplayName))))
                            .Concat(read.Keypads.Select(k => "keypad " + k.Number + " " + k.DisplayName))
                            .Concat(read.Outputs.Select(o => "output " + o.Number + " " + o.DisplayName))
                            .Concat(read.Doors.Select(d => "door " + d.Number + " " + d.DisplayName)).ToArray();
                        }
                    }
                }
            } catch (Exception ex) { saved = new[] { ex.ToString().Substring(0, Math.Min(1500, ex.ToString().Length)) }; } });
            // Only strings come back across the domain boundary.
            return saved;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // The search is recursive. Single() throws if the name is missing or repeated, and the
            // cast throws if the control is of another type.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void WhenShown(string formType, Action<Form> act)
        {
            // A Windows Forms timer ticks on this thread's message loop, so it keeps firing while
            // a dialog's own loop runs; every 50 ms it looks for the form.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // A form is matched by type name and must be visible, so the action does not run
                // on a form that is still being set up.
                var form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == formType);
                if (form != null)
                {
                    // Disposed before acting, so the action runs at most once.
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }
    }

    /// <summary>
    /// Each test gets a fresh directory from its constructor, and Dispose deletes it.
    /// </summary>
    public class IntrusionPanelExtensionTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps runs apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ip102_" + Guid.NewGuid().ToString("N"));

        public IntrusionPanelExtensionTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void A_panel_added_from_the_menu_is_scanned_through_P1_and_a_changed_port_is_saved()
        {
            // The file name carries the address and port the dialog targets. "Point A N" lines
            // name area A and point N, as "Point 3 5" becomes "3 Store: 5 Store window" in the
            // result.
            File.WriteAllLines(Path.Combine(dir, "127.0.0.1_7700.panel"), new[]
            {
                "Password=1234", "PanelType=B5512", "Keypads=9 2", "Area 1=Lobby", "Area 3=Store", "Point 1 1=Front door",
                "Point 1 2=Lobby motion", "Point 3 5=Store window", "Output 1=Siren", "Door 1=Main entrance"
            });
            var server = P1Domain.Create<PanelScanServer>();
            // The server's storage goes into the same directory, and the directory is also where
            // the panel files are looked up.
            server.Start(Path.Combine(dir, "p1.gartevo"), dir);
            string[] saved;
            try
            {
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // The P4 domain shares this base directory but reads ConfigClient.exe.config from
                // ConfigClientDeviceChecker, so it runs with the config client's settings.
                var setup = new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = Path.Combine(baseDirectory, "ConfigClientDeviceChecker", "ConfigClient.exe.config") };
                AppDomain p4 = AppDomain.CreateDomain("P4-IntrusionPanel", null, setup);
                // The call crosses into the P4 domain by proxy, and Run itself returns plain
                // strings.
                saved = ((PanelExtensionRun)p4.CreateInstanceAndUnwrap(typeof(PanelExtensionRun).Assembly.FullName, typeof(PanelExtensionRun).FullName)).Run(dir);
                X11.Unload(p4);
            }
            finally
            {
                // The server is stopped even when the client domain fails.
                server.Stop();
            }
            // If Run caught an exception, saved holds that exception's text as a single line, and
            // a failed comparison shows it.
            Assert.Equal(new[]
            {
                "NEW PANEL (127.0.0.1) 127.0.0.1:7710 Type: B5512 (Rps v Automation v)",
                "1 Lobby: 1 Front door, 2 Lobby motion",
                "3 Store: 5 Store window",
                "keypad 9 Keypad 1",
                "output 1 Siren",
                "door 1 Main entrance"
            }, saved);
        }

        [Fact]
        public void A_rescan_renames_by_number_adds_new_entities_and_drops_the_ones_the_panel_no_longer_reports()
        {
            // Data object types are registered before any panel objects are created.
            RegisterCorePackages.Register();
            var panel = new IntrusionPanelDeviceDataObject();
            panel.Areas.Add(new IntrusionPanelAreaDataObject("Old name", 1));
            panel.Areas.Add(new IntrusionPanelAreaDataObject("Gone", 2));
            // The area with number 1 is kept so the test can check it survives the merge as the
            // same instance.
            var kept = panel.Areas.First();
            Guid lobby = Guid.NewGuid(), store = Guid.NewGuid(), device = Guid.NewGuid();
            // The scan reports areas 1 and 3 with their own ids. One point has ParentId set to
            // area 3's id; the other has the panel's own id as its parent.
            var result = new IntrusionPanelScanResult
            {
                PanelId = device,
                PanelTypeName = "B5512",
                Areas = new[] { new IntrusionPanelEntityData { Id = lobby, Number = 1, Name = "Lobby" }, new IntrusionPanelEntityData { Id = store, Number = 3, Name = "Store" } },
                Points = new[] { new IntrusionPanelEntityData { ParentId = store, Number = 5, Name = "Store window" }, new IntrusionPanelEntityData { ParentId = device, Number = 9, Name = "Keypad 1" } },
                Outputs = new IntrusionPanelEntityData[0],
                Doors = new IntrusionPanelEntityData[0]
            };

            // Merge is static and non-public on IntrusionPanelScanClient, so it is found by name
            // and exact parameter types and invoked with a null target.
            typeof(IntrusionPanelDeviceEditor).Assembly.GetType("Ixdalin.Vms.Config.IntrusionPanelExtensions.IntrusionPanelScanClient")
                .GetMethod("Merge", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntrusionPanelDeviceDataObject), typeof(IntrusionPanelScanResult) }, null)
                .Invoke(null, new object[] { panel, result });

            // Area 1 is renamed "Lobby" and has no points, area 3 is added holding the single
            // point, and area 2 is dropped because the scan no longer reports it.
            Assert.Equal(new[] { "1 Lobby 0", "3 Store 1" }, panel.Areas.OrderBy(a => a.Number).Select(a => a.Number + " " + a.DisplayName + " " + a.Points.Count));
            // The rename happens in place: the area numbered 1 is the object that existed before
            // the merge.
            Assert.Same(kept, panel.Areas.Single(a => a.Number == 1));
            // The point whose parent is the panel itself ends up as a keypad.
            Assert.Equal("Keypad 1", panel.Keypads.Single().DisplayName);
        }
    }
}
