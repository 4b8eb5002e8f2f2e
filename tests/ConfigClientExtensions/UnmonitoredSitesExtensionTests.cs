/*
 * Loads the unmonitored sites extension into a fresh temporary configuration and drives it the way
 * a user would. A wiring file is built from the shipped Bootstrap.xml, with its GuiApplication
 * swapped for TestGuiApplication, and pushed as the IoC context. A file-backed broker with the
 * other-devices package installed then becomes the target of global repository access. Once the
 * plug-in list is loaded, the test clicks the new node's add item and fills that dialog from an
 * Idle handler. It then edits the new site's description through the editor the extension
 * registered. The tree root and repository access are restored in the finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions;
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
    /// The unmonitored sites extension (110) as P4 loads it: named in a plug-in list, loaded by the host's plug-in
    /// loader with P4's Bootstrap wiring (validator factory, editors' change notifier) pushed; the configuration is
    /// the test's broker.
    /// </summary>
    public class UnmonitoredSitesExtensionTests
    {
        [Fact]
        public void Its_menu_adds_a_site_and_the_site_editor_writes_the_description()
        {
            // The whole run, including every form and dialog it creates, happens inside Sta.Run.
            Sta.Run(() => LoadAddAndEdit());
        }

        private static void LoadAddAndEdit()
        {
            // A GUID in "N" format (32 hex digits, no dashes) gives each run its own directory for
            // the storage file, the wiring and the plug-in list.
            string dir = Path.Combine(Path.GetTempPath(), "us110_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The shipped wiring is reached by going four levels up from the output directory to
            // the folder that holds 340_ConfigClient, so the test depends on that layout.
            XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            // Every shipped object except GuiApplication is copied, and a GuiApplication of type
            // TestGuiApplication from Ixdalin.Tests is appended, so the remaining wiring stays as
            // shipped while the application object is the test's.
            new XDocument(new XElement("objects",
                shipped.Root.Elements("object").Where(o => (string)o.Attribute("id") != "GuiApplication"),
                new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")))).Save(wiring);
            // This is pushed before loader.Load below, so the extension is loaded with this wiring
            // in place.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            // Saved before the override below, so the finally block can restore it.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            // The core packages are registered before any storage or broker is created.
            RegisterCorePackages.Register();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    // One transaction stays open for the whole test, and everything asserted below
                    // is read from this broker without a commit.
                    broker.Transaction.Begin();
                    // The package installs the UnmonitoredSiteStructureDataObject whose Sites list
                    // is checked after the add.
                    new OtherDevicesPackage().Install(broker);
                    // From here on, repository reads made inside the extension go through a proxy
                    // over this broker and see the test's data.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        // A fresh root with no children, so the extension's node can be picked out
                        // below as its only child.
                        DeviceTree.Root = new DeviceTreeStructureNode("Devices", null);
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        // The list names a single assembly by its full path: the one that holds
                        // UnmonitoredSiteDeviceEditor.
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(UnmonitoredSiteDeviceEditor).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);

                        // Single() fails if the extension added no node or more than one.
                        DeviceTreeNode node = DeviceTree.Root.Nodes.Single();
                        Assert.Equal("Unmonitored Sites", node.DisplayName);
                        Menu menu = ((Ixdalin.Controls.Toolkit.MenuProvider)MenuProviderFactory.MenuProvider).Menu(node);
                        // Declared before being assigned, so the lambda can unsubscribe itself.
                        EventHandler fillDialog = null;
                        // The menu click below returns only after the dialog has closed, so the
                        // dialog is filled from Idle events raised while it is open.
                        fillDialog = (s, e) =>
                        {
                            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "AddUnmonitoredSiteForm");
                            // Idle can fire before the dialog exists; in that case the handler
                            // stays subscribed and tries again.
                            if (dialog == null) return;
                            // Unsubscribing before acting keeps the OK click from re-entering this
                            // handler.
                            Application.Idle -= fillDialog;
                            // The trailing space is deliberate: the site is read back below as
                            // "Harbour", so the add path trims the entered name.
                            dialog.Controls.Find("siteNameTextBox", true).Single().Text = "Harbour ";
                            ((Button)dialog.Controls.Find("okButton", true).Single()).PerformClick();
                        };
                        Application.Idle += fillDialog;
                        // Single() also checks that the item text appears exactly once in the
                        // node's menu.
                        menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == "Add Unmonitored Site...").PerformClick();

                        // Exactly one site must exist in the broker after the dialog's OK.
                        var site = broker[typeof(UnmonitoredSiteDataObject)].Cast<UnmonitoredSiteDataObject>().Single();
                        Assert.Equal("Harbour", site.DisplayName);
                        // The site must also be linked into the structure object's Sites, not only
                        // added to the broker.
                        Assert.Contains(site, broker.GetFirst<UnmonitoredSiteStructureDataObject>().Sites());

                        // The editor is looked up by data-object type; the assertion checks that
                        // the extension registered its own editor for it.
                        var editor = EditorProviderFactory.Instance.Editor(typeof(UnmonitoredSiteDataObject));
                        Assert.IsType<UnmonitoredSiteDeviceEditor>(editor);
                        editor.OnActivate(new[] { site });
                        using (var form = new Form())
                        {
                            // The editor's control is hosted in a shown form so that Find works as
                            // it does in the host. It is removed before the form is disposed, so
                            // disposing the form does not dispose the control.
                            form.Controls.Add(editor.Editor);
                            form.Show();
                            editor.Editor.Controls.Find("descriptionTextBox", true).Single().Text = "Pier 4";
                            // OnAccept must both report Success and copy the text box into the
                            // site, which the next assertion checks.
                            Assert.Equal(Ixdalin.HostApplication.Api.EditorActionResult.Success, editor.OnAccept());
                            form.Controls.Remove(editor.Editor);
                        }
                        Assert.Equal("Pier 4", site.Description);
                        loader.Unload();
                    }
                    finally
                    {
                        // Global state is put back even when an assertion failed, so later tests
                        // do not see this tree root or broker.
                        DeviceTree.Root = null;
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            // Runs only after both the broker and the storage have been disposed.
            Directory.Delete(dir, true);
        }
    }
}
