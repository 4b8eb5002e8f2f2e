/*
 * Loads the workstation extension from a plug-in list against a temporary broker that holds a
 * single workstation. It then checks that the extension adds a WorkstationStructureNode named
 * "Workstations" whose extent is exactly that workstation and whose menu offers "Add Workstation".
 * Finally it edits the workstation through WorkstationConfig and checks that the checkbox value
 * reaches the data object. No wiring is pushed and no package is installed here; the only data is
 * the workstation added before loading. The tree root and repository access are restored in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.UIModules.ConfigClient.AnalogMonitorGroupEditor;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.DeviceTree;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Valuetypes;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The workstation extension (112) as P4 loads it: its assembly named in a plug-in list, loaded by the host's
    /// plug-in loader, which sends Load to its [RxEntryPoint]; the configuration is the test's broker.
    /// </summary>
    public class WorkstationExtensionTests
    {
        [Fact]
        public void Loaded_extension_shows_the_workstations_under_its_node_and_its_editor_saves_a_setting()
        {
            Sta.Run(() => LoadAndEdit());
        }

        private static void LoadAndEdit()
        {
            // A per-run directory keeps this run's storage file and plug-in list apart from other
            // runs.
            string dir = Path.Combine(Path.GetTempPath(), "ws112_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Captured before the override below, so the finally block can restore it.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // Added before the extension is loaded, so the node's extent already contains
                    // it when it is checked.
                    var workstation = new WorkstationDataObject("Workstation (10.0.0.5)") { NetworkAddress = "10.0.0.5" };
                    broker.Add(workstation);
                    // Repository reads made inside the extension now go through a proxy over this
                    // broker.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        // An empty root, so the extension's node is its only child after loading.
                        DeviceTree.Root = new DeviceTreeStructureNode("Devices", null);
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        // The extension is the assembly that holds WorkstationConfig; its full
                        // path goes into the list.
                        string plugIn = typeof(WorkstationConfig).Assembly.Location;
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + plugIn + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        DeviceTreeNode node = DeviceTree.Root.Nodes.Single();
                        Assert.IsType<WorkstationStructureNode>(node);
                        Assert.Equal("Workstations", node.DisplayName);
                        // Assert.Same requires the very object added at the start, and Single()
                        // requires it to be the only one in the extent.
                        Assert.Same(workstation, node.Extent(broker).Cast<object>().Single());
                        Menu menu = ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(node);
                        // Only the presence of the item is checked; it is not clicked.
                        Assert.Contains(menu.MenuItems.Cast<MenuItem>(), item => item.Text == "Add Workstation");

                        // Editors are looked up by data-object type; the next assertion checks
                        // that the extension registered WorkstationConfig for it.
                        var editor = EditorProviderFactory.Instance.Editor(typeof(WorkstationDataObject));
                        Assert.IsType<WorkstationConfig>(editor);
                        editor.OnActivate(new[] { workstation });
                        // The checkbox is found by its caption among the editor control's direct
                        // children only, since OfType over Controls does not search nested
                        // containers.
                        var replay = editor.Editor.Controls.OfType<CheckBox>().Single(box => box.Text == "Use direct iSCSI replay");
                        // The workstation starts with the setting off, so the assertion after
                        // OnAccept can only pass through the editor.
                        Assert.False(replay.Checked);
                        replay.Checked = true;
                        // OnAccept copies the checkbox state into the workstation; its result is
                        // not checked here.
                        editor.OnAccept();
                        Assert.True(workstation.UseDirectIscsiReplay);
                        // Unloaded only on success; the finally block still resets the globals.
                        loader.Unload();
                    }
                    finally
                    {
                        // Reset even when an assertion failed, so later tests do not inherit this
                        // tree root or broker.
                        DeviceTree.Root = null;
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
