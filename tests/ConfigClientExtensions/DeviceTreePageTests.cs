/*
 * Checks the device tree page end to end. Run writes a configuration with one unmonitored site and
 * builds a device tree root with an Unmonitored Sites node for that type. It loads the page from a
 * plug-in list under adjusted Bootstrap wiring, hosts and activates it on a form and lets the test
 * act on its tree. It then deactivates the page and reopens the file to check what was saved. The
 * test renames the site through the tree view's label edit, sees Save become enabled after an idle
 * and accepts, so the file must hold the new name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.UltraWinTree;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.DeviceTree;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.OtherDevices;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The device tree page (113) as P4 loads it: named in a plug-in list, loaded by the host's plug-in loader with P4's
    /// Bootstrap wiring pushed; an extension's node for the unmonitored sites is under the tree's root; the
    /// configuration is the test's file.
    /// </summary>
    public class DeviceTreePageTests
    {
        [Fact]
        public void The_tree_shows_the_configurations_sites_and_a_rename_in_it_enables_save_and_is_saved()
        {
            // The first action works on the live page and tree, and the second checks a broker
            // opened on the saved file.
            Sta.Run(() => Run((page, tree) =>
            {
                // The tree mirrors the DeviceTree nodes: one root, one child and the site under
                // it.
                UltraTreeNode root = tree.Nodes.Cast<UltraTreeNode>().Single();
                Assert.Equal("Devices", root.Text);
                UltraTreeNode sites = root.Nodes.Cast<UltraTreeNode>().Single();
                Assert.Equal("Unmonitored Sites", sites.Text);
                UltraTreeNode harbour = sites.Nodes.Cast<UltraTreeNode>().Single();
                Assert.Equal("Harbour", harbour.Text);

                // The inner TreeView's protected OnAfterLabelEdit is called by reflection with the
                // new label, as a finished edit in place would call it.
                var view = ControlTree.Descendants(tree).OfType<TreeView>().Single();
                typeof(TreeView).GetMethod("OnAfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                                .Invoke(view, new object[] { new NodeLabelEditEventArgs(view.Nodes[0].Nodes[0].Nodes[0], "Pier") });
                Assert.Equal("Pier", harbour.Text);
                // AcceptTool is the page's non-public save tool.
                var save = (Tool)typeof(ConfigurationControl).GetProperty("AcceptTool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                // Save is still disabled right after the rename and becomes enabled only once an
                // idle event has been raised.
                Assert.False(save.Enabled);
                System.Windows.Forms.Application.RaiseIdle(EventArgs.Empty);
                Assert.True(save.Enabled);
                // OnAccept saves the change, which the check later reads back from the file.
                typeof(ConfigurationControl).GetMethod("OnAccept", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);
            }, saved => Assert.Equal("Pier", saved[typeof(UnmonitoredSiteDataObject)].Cast<UnmonitoredSiteDataObject>().Single().DisplayName)));
        }

        /// <summary>
        /// Sets up wiring, configuration, device tree and plug-in, runs the action on the activated
        /// page, then runs the check on a fresh broker over the same file.
        /// </summary>
        private static void Run(Action<ConfigurationControl, UltraTree> act, Action<ObjectBroker> check)
        {
            string dir = Path.Combine(Path.GetTempPath(), "dt113_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            // This is the shipped wiring without GuiApplication and PermissionsService. The test
            // GUI application and a no-restrictions permissions object take their places.
            new XDocument(new XElement("objects",
                shipped.Root.Elements("object").Where(o => !new[] { "GuiApplication", "PermissionsService" }.Contains((string)o.Attribute("id"))),
                new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")),
                new XElement("object", new XAttribute("id", "Permissions"), new XAttribute("type", typeof(NoRestrictions).FullName + ", Ixdalin.Tests")))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(global::ObjectRepository.Packages.Dibos.DiBosPackage).Assembly);
            string file = Path.Combine(dir, "elements.gartevo");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // Installing OtherDevicesPackage provides the
                    // UnmonitoredSiteStructureDataObject that the site is added to.
                    new OtherDevicesPackage().Install(broker);
                    var site = new UnmonitoredSiteDataObject { DisplayName = "Harbour" };
                    broker.Add(site);
                    broker.GetFirst<UnmonitoredSiteStructureDataObject>().AddSite(site);
                    // Persisted before the page loads, so the file holds the starting site.
                    broker.Transaction.Persist();
                    // The page reads and stores through the global access, here a proxy over this
                    // broker and its storage.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new StoringAccess(broker, storage).GetTransparentProxy());
                    try
                    {
                        DeviceTree.Root = new DeviceTreeStructureNode("Devices", null);
                        // The child node is given UnmonitoredSiteDataObject as its type, and the
                        // site appears under it.
                        DeviceTree.Root.AddNode(new DeviceTreeStructureNode("Unmonitored Sites", null, new[] { typeof(UnmonitoredSiteDataObject) }));
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + Path.Combine(bin, "Ixdalin.Vms.Config.DeviceTreePage.dll") + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);
                        // The page is taken from the configuration controls the loaded plug-in
                        // registered; Last picks the newest if several exist.
                        var page = Ixdalin.Vms.Config.Core.EntryPoint.ConfigurationControls.Last(c => c.GetType().Name == "DeviceTreeConfigurationPage");
                        using (var form = new Form())
                        {
                            form.Controls.Add(page);
                            form.Show();
                            // Activate is called by reflection with a null argument.
                            typeof(ConfigurationControl).GetMethod("Activate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null });
                            act(page, ControlTree.Descendants(page).OfType<UltraTree>().Single());
                            // DeActivate must return true after the save. The page is then removed
                            // so that disposing the form does not dispose it.
                            Assert.True((bool)typeof(ConfigurationControl).GetMethod("DeActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { false }));
                            form.Controls.Remove(page);
                        }
                        loader.Unload();
                    }
                    finally
                    {
                        DeviceTree.Root = null;
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            // A new storage and broker read the file, so the check sees only what was persisted.
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var saved = new ObjectBroker(storage))
                {
                    saved.Transaction.Begin();
                    check(saved);
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
