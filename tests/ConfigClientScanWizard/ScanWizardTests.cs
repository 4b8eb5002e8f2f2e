/*
 * Runs the scan wizard through the configuration client's wiring and plug-in loading, on top of a
 * file-backed object repository, and checks what it lists and adds. The constructor first builds
 * the repository and redirects repository access to the test broker. It then pushes the
 * Bootstrap.xml wiring, clears menus left behind by earlier loads, and loads the live-only
 * plug-in, which creates the single device tree node used here. The test opens the wizard from
 * that node's menu inside Sta.Run and drives the dialog from a WinForms timer. Dispose undoes each
 * setup step so later tests start clean.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.VideoSDK.Device;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.DeviceTree;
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

namespace Ixdalin.Tests.ConfigClientScanWizard
{
    /// <summary>
    /// The scan wizard (045) as P4 runs it: P4's wiring (Bootstrap.xml), the live-only extension (103) in a
    /// plug-in list loaded by the host's loader, the configuration the test's broker, the devices answering the scan
    /// the video SDK stand-in's.
    /// </summary>
    public class ScanWizardTests : IDisposable
    {
        private const string VcsProgId = "GCA.VIP.DeviceProxy";
        /// <summary>
        /// Kept so that Dispose can restore the repository access that was active before the
        /// constructor overrides it.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly XmlBatchLoader loader = new XmlBatchLoader();
        /// <summary>
        /// A fresh temporary folder per test instance keeps the repository files of separate runs
        /// apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "scan045_" + Guid.NewGuid().ToString("N"));
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        private readonly DeviceTreeNode node;

        public ScanWizardTests()
        {
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(LiveOnlyStructureDataObject).Assembly);
            TypeManager.RegisterPackages(typeof(VcsEncoderDeviceDataObject).Assembly);
            TypeManager.RegisterPackages(typeof(OnvifEncoderDataObject).Assembly);
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            // The transaction is begun before anything is added and stays open for the lifetime of
            // the test.
            broker.Transaction.Begin();
            broker.Add(new LiveOnlyStructureDataObject());
            new SystemSettingsPackage().Install(broker);
            // From here on, code that reaches the repository through the static accessor is served
            // by this broker through a transparent proxy.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[]
            {
                "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "ConfigClient", "Bootstrap.xml")
            });
            // A fresh root must exist before the plug-in loads, so the plug-in adds its node under
            // it. The Single() call below then expects exactly one child.
            DeviceTree.Root = new DeviceTreeStructureNode("Devices", null);
            // 103 leaves its menus registered when unloaded (as its code says): drop those an earlier test's loading left.
            MenuProviderFactory.MenuProvider.Remove(typeof(LiveOnlyStructureNode));
            MenuProviderFactory.MenuProvider.Remove(typeof(AnyEncoderDataObject));
            string list = Path.Combine(dir, "ConfigClientPlugins.xml");
            // 045 holds no entry point (P4's loader logs that and goes on): the live-only extension resolves its wizard
            // from the wiring.
            File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(LiveOnlyEntryPoint).Assembly.Location + "\" /></PlugIns>");
            // Loading runs the listed plug-in. The device tree and the menu cleanup above must
            // both be done before this call.
            loader.Load(list);
            node = DeviceTree.Root.Nodes.Single();
            // Clears devices registered earlier, so each test decides for itself which devices
            // answer the scan.
            StandInDevices.Clear();
        }

        [Fact]
        public void Scan_lists_the_new_encoders_that_answer_and_adds_the_selected_one_under_the_node()
        {
            // Four devices answer: an encoder, a decoder, an encoder with the ONVIF ProgID, and an
            // encoder that is already configured. Only the first is expected in the list.
            StandInDevices.Add(new DeviceInfo { IPAddress = "192.0.2.21", Name = "Gate", Type = (DeviceTypeEnum)0x102, SubType = DeviceSubtypeEnum.ENCODER, ProgID = VcsProgId, URL = "rcpp://192.0.2.21" });
            StandInDevices.Add(new DeviceInfo { IPAddress = "192.0.2.22", Name = "Wall", Type = (DeviceTypeEnum)0x102, SubType = DeviceSubtypeEnum.DECODER, ProgID = VcsProgId, URL = "rcpp://192.0.2.22" });
            StandInDevices.Add(new DeviceInfo { IPAddress = "192.0.2.23", Name = "Yard", Type = DeviceTypeEnum.Onvif, SubType = DeviceSubtypeEnum.ENCODER, ProgID = "GCA.ONVIF.DeviceProxy", URL = "http://192.0.2.23" });
            StandInDevices.Add(new DeviceInfo { IPAddress = "192.0.2.24", Name = "Known", Type = (DeviceTypeEnum)0x102, SubType = DeviceSubtypeEnum.ENCODER, ProgID = VcsProgId, URL = "rcpp://192.0.2.24" });
            var known = VcsDeviceFactory.Instance.CreateEncoder(new DeviceDescriptor(0x102, false, 0), new DeviceFactoryParam { IpAddress = "192.0.2.24" });
            broker.GetFirst<LiveOnlyStructureDataObject>().AddLiveOnlyDevice(known);

            // Written inside the timer callback and read after Sta.Run returns, so that callback
            // must have run by then.
            string[] listed = null;
            Sta.Run(() =>
            {
                // Installed before the menu click, so callbacks the wizard posts come back to this
                // thread.
                SynchronizationContext.SetSynchronizationContext(new GuiThreadContext());
                // The timer is started before the click, so its ticks run while the wizard is
                // open.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                int ticks = 0;
                timer.Tick += (sender, e) =>
                {
                    // The dialog is found by its type name because its type is not referenced
                    // here. Only visible forms and controls count.
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ScanWizardDialog" && f.Visible);
                    var devices = (ListView)dialog?.Controls.Find("devices", true).FirstOrDefault(c => c.Visible);
                    // The stand-in answers at once; a few more ticks let any late answer show.
                    if (devices == null || devices.Items.Count == 0 || ++ticks < 5)
                    {
                        return;
                    }

                    // The timer is disposed first, so no further tick can start the sequence again
                    // while the buttons are being clicked.
                    timer.Dispose();
                    listed = devices.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
                    devices.Items[0].Checked = true;
                    // Two Next clicks move the wizard on from the selection; the assertions below
                    // expect the checked encoder to be added after them.
                    Click(dialog, "nextButton");
                    Click(dialog, "nextButton");
                };
                timer.Start();
                Item(node, "Scan Ixdalin encoders/decoders...").PerformClick();
            });

            Assert.Equal(new[] { "192.0.2.21" }, listed);
            // The added encoder is looked up by its address and must carry the scanned name Gate
            // as its display name.
            var added = broker.GetFirst<LiveOnlyStructureDataObject>().LiveOnlyDevicesList().OfType<VcsEncoderDeviceDataObject>().Single(d => d.NetworkAddress == "192.0.2.21");
            Assert.Equal("Gate", added.DisplayName);
        }

        /// <summary>Posts to this (the test's GUI) thread: Mono's WindowsFormsSynchronizationContext posts to the thread
        /// that first used it, which in a test host is a pool thread.</summary>
        private sealed class GuiThreadContext : SynchronizationContext
        {
            /// <summary>
            /// A hidden control whose window handle belongs to the thread that constructs this
            /// context; BeginInvoke marshals posted callbacks through it.
            /// </summary>
            private readonly Control control = new Control();

            public GuiThreadContext()
            {
                control.CreateControl();
                // Reading Handle makes sure the window handle exists before the first Post,
                // because BeginInvoke needs a created handle.
                var handle = control.Handle;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                // BeginInvoke is asynchronous, so a caller of Post never waits for the GUI thread.
                control.BeginInvoke(d, state);
            }
        }

        private static MenuItem Item(object nodeObject, string text)
        {
            // The menu is built by the provider for the given node object. The cast expects the
            // toolkit menu provider that the wiring registers.
            Menu menu = ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(nodeObject);
            return menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text);
        }

        private static void Click(Form dialog, string button)
        {
            ((Button)dialog.Controls.Find(button, true).Single()).PerformClick();
        }

        /// <summary>
        /// Reverses the constructor in order: devices cleared, plug-in unloaded, tree and
        /// repository access restored. The broker and storage are then closed before their folder
        /// is deleted.
        /// </summary>
        public void Dispose()
        {
            StandInDevices.Clear();
            loader.Unload();
            DeviceTree.Root = null;
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }
    }
}
