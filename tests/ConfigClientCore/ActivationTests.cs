/*
 * Drives the configuration main window, with two minimal pages, against a repository held in a
 * file inside a fresh temporary folder. The tests check that toolbar buttons added on page load
 * appear, that Activate makes the committed version current and tells the pages, and that unsaved
 * changes prompt before activating or closing. Run sets up the file connection, a reduced object
 * wiring, package registration, repository access and credentials, then shows the form and runs
 * the test body. The previous repository access is restored in every case. Answer must be called
 * before the click or Close that opens a message box, because it only queues an Idle handler that
 * presses the button later. CurrentConfig reads the stored CurrentConfigVersion through its own
 * broker.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Forms;
using Ixdalin.Configuration;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientCore
{
    /// <summary>
    /// P4's main window (093's ConfigMainForm) on a configuration file of the repository access P1 uses, with two pages;
    /// the user logged on as anna. Activate is the window's toolbar button.
    /// </summary>
    public class ActivationTests
    {
        /// <summary>
        /// Accepting submits and cancelling rejects the repository changes, and both then mark the
        /// repository clean. Told counts ConfigActivationFinished calls.
        /// </summary>
        private class Page : ConfigurationControl
        {
            public int Told;
            protected override void OnAccept() { SubmitRepository(); SetRepositoryClean(); }
            protected override void OnCancel() { RejectRepository(); SetRepositoryClean(); }
            public override void ConfigActivationFinished() { Told++; }
            /// <summary>
            /// This marks the repository dirty through the page, so the form sees unsaved changes
            /// when asked to activate or close.
            /// </summary>
            public void Changed() { UpdateRepositoryDirty(); }
            // Like 090's events page, the page adds its toolbar buttons when it loads.
            protected override void OnLoad(EventArgs e) { base.OnLoad(e); AddToolbarButton("Create compound event", null, (s, a) => { }); }
        }

        [Fact]
        public void The_buttons_a_page_adds_when_it_loads_are_in_the_toolbar_when_it_is_first_shown()
        {
            Run((form, pages) =>
            {
                // Every ToolStrip under the form is searched, not just one, for an item with that
                // text.
                Assert.Contains("Create compound event", ControlTree.Descendants(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Select(i => i.Text));
            });
        }

        [Fact]
        public void Activate_makes_the_saved_configuration_current_under_the_user_and_tells_each_page_shown()
        {
            Run((form, pages) =>
            {
                AddSite("Harbour");
                ObjectRepositoryAccess.Commit();
                // The activation id is captured after the commit but before Activate, so a change
                // proves that Activate wrote a new one.
                Guid before = CurrentConfig(c => c.ActivationId);
                var saved = ObjectRepositoryAccess.RemoteVersion;
                Click(form, "Activate");
                Assert.Equal(saved, CurrentConfig(c => c.Version));
                Assert.NotEqual(before, CurrentConfig(c => c.ActivationId));
                Assert.Equal("anna", CurrentConfig(c => c.User));
                // Only the first page is told, which the test name ties to it being the page
                // shown.
                Assert.Equal(new[] { 1, 0 }, pages.Select(p => p.Told));
                Assert.Equal("Harbour", ObjectRepositoryAccess.Current[typeof(UnmonitoredSiteDataObject)].Cast<UnmonitoredSiteDataObject>().Single().DisplayName);
            });
        }

        [Fact]
        public void Activate_with_unsaved_changes_asks_and_Yes_saves_them_first_Cancel_activates_nothing()
        {
            Run((form, pages) =>
            {
                // The site is added and the page reports it as a change, but nothing is committed.
                // Activate therefore finds unsaved changes and asks.
                AddSite("Pier");
                pages[0].Changed();
                var activated = CurrentConfig(c => c.Version);
                // The handler is queued before the click because the message box opens inside
                // Click and would otherwise wait for input.
                Answer("Cancel");
                Click(form, "Activate");
                Assert.Equal(activated, CurrentConfig(c => c.Version));
                Assert.Equal(0, pages[0].Told);

                // Yes saves the pending site first and then activates, so the site appears in
                // Current and the page is told once.
                Answer("Yes");
                Click(form, "Activate");
                Assert.Equal(1, pages[0].Told);
                Assert.Equal("Pier", ObjectRepositoryAccess.Current[typeof(UnmonitoredSiteDataObject)].Cast<UnmonitoredSiteDataObject>().Single().DisplayName);
            });
        }

        [Fact]
        public void Closing_with_unsaved_changes_asks_and_Cancel_keeps_the_window_open()
        {
            Run((form, pages) =>
            {
                AddSite("Quay");
                pages[0].Changed();
                // Cancel leaves the form open with the transaction still dirty. No then discards
                // the changes and lets the form close and dispose.
                Answer("Cancel");
                form.Close();
                Assert.False(form.IsDisposed);
                Assert.True(ObjectRepositoryAccess.Latest.Transaction.IsDirty);
                Answer("No");
                form.Close();
                Assert.True(form.IsDisposed);
                Assert.False(ObjectRepositoryAccess.Latest.Transaction.IsDirty);
            });
        }

        /// <summary>
        /// The site is added to the Latest broker and also attached to the first
        /// UnmonitoredSiteStructureDataObject. Nothing is committed here.
        /// </summary>
        private static void AddSite(string name)
        {
            var site = new UnmonitoredSiteDataObject { DisplayName = name };
            ObjectRepositoryAccess.Latest.Add(site);
            ObjectRepositoryAccess.Latest.GetFirst<UnmonitoredSiteStructureDataObject>().AddSite(site);
        }

        /// <summary>Reads the stored current configuration version, as P1 reads it.</summary>
        private static T CurrentConfig<T>(Func<CurrentConfigVersion, T> read)
        {
            // A separate broker with its own transaction is used, so the read does not go through
            // the Latest working copy.
            using (ObjectBroker broker = ObjectRepositoryAccess.CreateObjectBroker())
            using (broker.Transaction.Begin())
            {
                return read(broker[typeof(CurrentConfigVersion)].GetFirst<CurrentConfigVersion>());
            }
        }

        private static void Click(Form form, string text)
        {
            // Single throws if the form holds more than one ToolStrip or no item with the text, so
            // Click assumes exactly one toolbar.
            var items = ControlTree.Descendants(form).OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>();
            items.Single(i => i.Text == text).PerformClick();
        }

        /// <summary>Answers the next message box with its button of the given text.</summary>
        private static void Answer(string button)
        {
            // The handler starts as null so the lambda can refer to itself and unsubscribe.
            EventHandler handler = null;
            handler = (s, e) =>
            {
                // Until a form whose type is named MessageBoxForm is open, the handler returns and
                // stays subscribed for the next Idle.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                // The handler unsubscribes before clicking, so it answers exactly one message box.
                Application.Idle -= handler;
                ControlTree.Descendants(box).OfType<Button>().Single(b => b.Text == button).PerformClick();
            };
            Application.Idle += handler;
        }

        private static void Run(Action<ConfigMainForm, Page[]> test)
        {
            // Each run gets a uniquely named temporary folder, so the repository files of
            // different runs never collide.
            string dir = Path.Combine(Path.GetTempPath(), "act_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The current repository access is kept here so the finally block can put it back.
            IObjectRepositoryAccess original = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            Sta.Run(() =>
            {
                ConfigurationMode.SetFileConnection(Path.Combine(dir, "elements.gartevo"));
                try
                {
                    // The pages' filter box objects of P4's Bootstrap wiring.
                    string bin = AppDomain.CurrentDomain.BaseDirectory;
                    // The path climbs four folders from the test output folder to the client
                    // project, whose shipped wiring and plug-in list are read.
                    string p4 = Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient");
                    string wiring = Path.Combine(dir, "wiring.xml");
                    // Only the objects whose id starts with FilterT, or equals FilterFactory, are
                    // copied from the shipped wiring into a new file.
                    new XDocument(new XElement("objects", XDocument.Load(Path.Combine(p4, "Wiring", "ConfigClient", "Bootstrap.xml")).Root.Elements("object")
                        .Where(o => ((string)o.Attribute("id")).StartsWith("FilterT") || (string)o.Attribute("id") == "FilterFactory"))).Save(wiring);
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
                    // The data packages of P4's plug-in list register their classes first, as P4 loads them.
                    foreach (XElement plugIn in XDocument.Load(Path.Combine(p4, "ConfigClientPlugins.xml")).Root.Elements("PlugIn"))
                    {
                        string assembly = (string)plugIn.Attribute("Assembly");
                        // Only assemblies whose names start with ObjectRepository.Packages are
                        // loaded from the output folder and registered. The other plug-ins are
                        // skipped.
                        if (assembly.StartsWith("ObjectRepository.Packages"))
                        {
                            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(Assembly.LoadFrom(Path.Combine(bin, assembly)));
                        }
                    }
                    // The order matters: the default access implementation is installed first, the
                    // repository is initialised, and credentials are set on its service.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(new ObjectRepositoryAccessDefaultImpl());
                    ObjectRepositoryAccess.InitializeRepository();
                    ObjectRepositoryAccess.RepositoryService.SetCredentials("anna", "Secret-1", "127.0.0.1", AuthApplicationType.ManagementClient);
                    var pages = new[] { new Page(), new Page() };
                    var form = new ConfigMainForm("ConfigClient", pages);
                    form.Show();
                    test(form, pages);
                    // The form is disposed only when the test body returns; the cleanup below runs
                    // in either case.
                    form.Dispose();
                }
                finally
                {
                    // The storage is closed, the earlier access is restored and the connection is
                    // reset with SetIpConnection(null), so later tests do not see this file
                    // repository.
                    ObjectRepositoryAccess.LocalDatabaseManager.StorageManager.Close();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(original);
                    ConfigurationMode.SetIpConnection(null);
                }
            });
            // The folder is removed after the storage manager was closed in the finally block
            // above.
            Directory.Delete(dir, true);
        }
    }
}
