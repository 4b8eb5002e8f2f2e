/*
 * Tests the miscellaneous devices' extension after a plug-in load. Each test runs on an STA thread
 * inside RecorderMenuTests.WithConfiguration. Loaded registers the ATM, POS bridge and Allegiant
 * packages, writes a plug-in list naming three assemblies, gives DeviceTree a fresh root and loads
 * the list with XmlBatchLoader. Menus are read through MenuProviderFactory.MenuProvider. Dialogs a
 * click opens are answered by Application.Idle handlers registered before the click, because
 * nothing else in the test runs until the click returns. Results are read back through
 * DeviceTreeChildrenProvider and the broker.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.RuntimeExtension;
using Ixdalin.VideoSDK.Device;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.AllegiantUIControls;
using Ixdalin.Vms.Config.DeviceTree;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Atm;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.PosBridge;
using ObjectRepository.TypeSystem;
using Xunit;

namespace Ixdalin.Tests.ConfigClientRecorders
{
    /// <summary>
    /// The miscellaneous devices' extension (424) loaded by P4's plug-in loader with 100 (ATM) and 107 (POS bridge),
    /// on P4's Bootstrap wiring; the tree is read through the device tree's children provider as 113 shows it.
    /// </summary>
    public class MiscDevicesExtensionTests
    {
        [Fact]
        public void Loaded_extension_puts_its_nodes_under_the_root_with_the_add_menus_of_the_device_extensions()
        {
            // Sta.Run, WithConfiguration and Loaded are nested so the test body sees both the
            // temporary broker and the loaded extension.
            Sta.Run(() => RecorderMenuTests.WithConfiguration(broker => Loaded(loader =>
            {
                var children = new DeviceTreeChildrenProvider(broker);
                // Single fails the test if the root has no such node or more than one.
                var posAndAtm = children.Children(DeviceTree.Root).OfType<PosAndAtmMainStructureNode>().Single();
                // Items drops repeated texts, so the menu is compared as a sorted set of distinct
                // entries.
                Assert.Equal(new[] { "Add Bridge", "Add DTP" }, Items(posAndAtm).OrderBy(t => t));
                Assert.Contains("Add Allegiant...", Items(DeviceTree.Root.Nodes.OfType<AllegiantStructureNode>().Single()));
                Assert.Contains("Add DVR", Items(DeviceTree.Root.Nodes.OfType<DvrStructureNode>().Single()));
                Assert.Single(DeviceTree.Root.Nodes.OfType<CommunicationStructureNode>());
                // 109 hangs its "add SNMP trap receiver" menu on this node.
                Assert.Single(DeviceTree.Root.Nodes.OfType<Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Snmp.RMonAndSnmpNode>());

                Click(posAndAtm, "Add DTP");
                // The DTP is expected as the node's only child, named "DTP (COM1)".
                Assert.Equal("DTP (COM1)", children.Children(posAndAtm).Cast<DtpDataObject>().Single().DisplayName);
            })));
        }

        [Fact]
        public void A_DVR_added_from_its_node_is_listed_under_it_with_its_cameras_inputs_and_relays()
        {
            Sta.Run(() => RecorderMenuTests.WithConfiguration(broker => Loaded(loader =>
            {
                // The device must exist before the dialog's OK is processed; the finally clears it
                // again so no later test finds it.
                var device = StandInDevices.Add(new DeviceInfo { IPAddress = "127.0.0.1", Name = "DVR", ProgID = "DvrProxy" });
                device.Password = "pw";
                device.VideoInputs.Add(new VideoInput(1, "Gate"));
                device.AlarmInputs.Add(new AlarmInput(1, "Door"));
                device.Relays.Add(new Relay(1, "Siren"));
                try
                {
                    var node = DeviceTree.Root.Nodes.OfType<DvrStructureNode>().Single();
                    // Fills address, user name and password and presses OK. It is registered
                    // before Click because Click does not return while the dialog is open.
                    RecorderMenuTests.WhenShown("DvrSettings", dialog =>
                    {
                        dialog.Controls.Find("tbNetworkAddress", true).Single().Text = "127.0.0.1";
                        dialog.Controls.Find("tbUsername", true).Single().Text = "admin";
                        dialog.Controls.Find("tbPassword", true).Single().Text = "pw";
                        ((Button)dialog.Controls.Find("buttonOk", true).Single()).PerformClick();
                    });
                    // Click takes the last "Add DVR" item, the one this load registered.
                    Click(node, "Add DVR");

                    var children = new DeviceTreeChildrenProvider(broker);
                    var dvr = children.Children(node).Cast<DvrServerDeviceDataObject>().Single();
                    var below = children.Children(dvr).Cast<object>().ToList();
                    Assert.Equal("Gate", below.OfType<DvrCameraDataObject>().Single().DisplayName);
                    Assert.Single(below.OfType<DvrInputDataObject>());
                    Assert.Single(below.OfType<DvrRelayDataObject>());
                    // A DVR camera is expected to have no children of its own.
                    Assert.Empty(children.Children(below.OfType<DvrCameraDataObject>().Single()).Cast<object>());
                }
                finally
                {
                    StandInDevices.Clear();
                }
            })));
        }

        [Fact]
        public void Add_Allegiant_puts_the_switch_with_the_cameras_and_monitors_of_its_configuration_file_into_the_configuration()
        {
            Sta.Run(() => RecorderMenuTests.WithConfiguration(broker => Loaded(loader =>
            {
                // Two camera lines and one monitor line. The assertions expect the second number
                // on each camera line as its physical number, the first camera to be a dome, and
                // the unnamed camera 2 to be called "Camera 2".
                AddAllegiant("camera 1 3 1 Lobby\ncamera 2 4 0\nmonitor 1 1 Wall\n");

                var matrix = broker[typeof(AllegiantDataObject)].Cast<AllegiantDataObject>().Single();
                // The resource is expected to carry the name of the file AddAllegiant writes.
                Assert.Equal("switch.alg", matrix.AllegiantResource.DisplayName);
                var cameras = matrix.Cameras.Cast<AllegiantCameraDataObject>().OrderBy(c => c.Number).ToList();
                Assert.Equal(new[] { "Lobby", "Camera 2" }, cameras.Select(c => c.DisplayName));
                Assert.Equal(new[] { 3, 4 }, cameras.Select(c => c.PhysicalNumber));
                Assert.True(cameras[0].IsDomeCamera);
                Assert.Equal("Wall", matrix.Outputs.Cast<AllegiantMonitorDataObject>().Single().DisplayName);
                // Once a switch has been added, the Allegiant node's last menu item is expected to
                // be disabled.
                Assert.False(Menu(DeviceTree.Root.Nodes.OfType<AllegiantStructureNode>().Single()).MenuItems.Cast<MenuItem>().Last().Enabled);
            })));
        }

        [Fact]
        public void A_switch_camera_whose_number_is_taken_gets_it_when_the_duplicates_dialog_switches_them()
        {
            Sta.Run(() => RecorderMenuTests.WithConfiguration(broker => Loaded(loader =>
            {
                // An existing camera takes logical number 7 before the file asks for 7 again.
                var existing = new AllegiantCameraDataObject();
                broker.Add(existing);
                existing.SetNewLogicalNumber(7);
                // Checks the first entry of the duplicates dialog and confirms. The test expects
                // this to give 7 to the new switch camera and move the existing camera to another
                // number.
                RecorderMenuTests.WhenShown("HandleDuplicateLogicalNumbers", dialog =>
                {
                    dialog.Controls.OfType<CheckedListBox>().Single().SetItemChecked(0, true);
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                });
                AddAllegiant("camera 7 1 0 Gate\n");

                var camera = broker[typeof(AllegiantDataObject)].Cast<AllegiantDataObject>().Single().Cameras.Cast<AllegiantCameraDataObject>().Single();
                Assert.Equal(7, camera.Number);
                Assert.NotEqual(7, existing.Number);
            })));
        }

        /// <summary>Clicks Add Allegiant... and picks a switch configuration file of these lines in the file dialog.</summary>
        private static void AddAllegiant(string lines)
        {
            // Each call gets its own folder, deleted in the finally once the click has returned.
            string dir = Path.Combine(Path.GetTempPath(), "alg_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "switch.alg");
            File.WriteAllText(file, lines);
            string message = null;
            // Stays subscribed for the whole click and acts on every idle pass, so it answers the
            // file dialog and any message box that follows.
            EventHandler idle = (s, e) =>
            {
                // OpenForms is copied first because closing a form changes the collection while it
                // is being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    var controls = All(form).ToList();
                    if (form.GetType().Name == "DialogForm")
                    {
                        // Only a ComboBox of exactly that type in DropDown style is taken,
                        // skipping subclasses. It gets the full file path before Open is pressed.
                        controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                        controls.OfType<Button>().First(b => b.Text.Contains("Open")).PerformClick();
                    }
                    else if (form.GetType().Name == "MessageBoxForm")
                    {
                        // A message box's texts are kept and the box is closed so the click can
                        // return; the Null assertion then fails the test.
                        message = string.Join(" ", controls.Select(c => c.Text));
                        form.Close();
                    }
                }
            };
            Application.Idle += idle;
            try
            {
                Click(DeviceTree.Root.Nodes.OfType<AllegiantStructureNode>().Single(), "Add Allegiant...");
                Assert.Null(message);
            }
            finally
            {
                Application.Idle -= idle;
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Depth-first, each control before its own children; the parent itself is not included.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static void Loaded(Action<XmlBatchLoader> test)
        {
            // 098's menu takes the logged-on configuration once (static fields, as P4 loads it): here each test's own.
            var statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // The Allegiant menu's static broker is set to Latest. WithConfiguration has already
            // overridden the access implementation by the time this runs.
            typeof(AllegiantAdapterMenu).GetField("broker", statics).SetValue(null, global::ObjectRepository.Vms.ObjectRepositoryAccess.Latest);
            typeof(AllegiantAdapterMenu).GetField("logicalNumberService", statics).SetValue(null, new LogicalNumbers());
            // Packages are registered before loading so the extension's data object types are
            // known.
            TypeManager.RegisterPackages(typeof(AtmPackage).Assembly);
            TypeManager.RegisterPackages(typeof(PosBridgePackages).Assembly);
            TypeManager.RegisterPackages(typeof(AllegiantPackage).Assembly);
            string list = Path.Combine(Path.GetTempPath(), "misc424_" + Guid.NewGuid().ToString("N") + ".xml");
            // One PlugIn element per assembly file location of the listed types.
            File.WriteAllText(list, "<PlugIns>" + string.Concat(new[] { typeof(MiscDevicesEntryPoint), typeof(DtpAdapterMenu), typeof(PosAtmEntryPoint) }
                .Select(t => "<PlugIn Assembly=\"" + t.Assembly.Location + "\" />")) + "</PlugIns>");
            // A fresh root keeps nodes from earlier tests out of this tree; the finally sets it
            // back to null.
            DeviceTree.Root = new DeviceTreeStructureNode("Devices", null);
            var loader = new XmlBatchLoader();
            try
            {
                loader.Load(list);
                test(loader);
                loader.Unload();
            }
            finally
            {
                DeviceTree.Root = null;
                File.Delete(list);
            }
        }

        private static string[] Items(DeviceTreeNode node)
        {
            // Texts only, de-duplicated because repeated loads register the same menus again.
            return Menu(node).MenuItems.Cast<MenuItem>().Select(i => i.Text).Distinct().ToArray();
        }

        private static void Click(DeviceTreeNode node, string text)
        {
            // Each load registers the menus once more (as P4 loads once, its menus stand once): the last is this load's.
            Menu(node).MenuItems.Cast<MenuItem>().Last(i => i.Text == text).PerformClick();
        }

        private static Menu Menu(DeviceTreeNode node)
        {
            // The provider must be a Ixdalin.Controls.Toolkit.MenuProvider, or the cast throws.
            return ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(node);
        }
    }
}
