/*
 * Drives the remote access settings command end to end on a throwaway configuration. A plug-in
 * list names the assembly holding the port mapping overview, the host's loader brings it in, and
 * the command manager opens the dialogs whose controls the tests then set. The dialogs are modal,
 * so InDialog hooks Application.Idle before opening one and runs the edits inside that dialog's
 * message loop. Once the dialogs close, results are read back from the broker that
 * ObjectRepositoryAccess was redirected to for the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.PortMappingOverview;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Network;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.NetworkSettings
{
    /// <summary>
    /// 118 as P4 loads it: named in a plug-in list, loaded by the host's plug-in loader with P4's Bootstrap wiring
    /// (the server information client is the test's, P1 does not run), its remote access settings command run through
    /// P4's command manager on the test's configuration.
    /// </summary>
    public class RemoteAccessSettingsTests
    {
        [Fact]
        public void The_remote_access_dialog_saves_the_network_settings_and_an_added_port_mapping()
        {
            Sta.Run(() => InConfiguration(broker =>
            {
                InDialog("RemoteAccessSettingsDialog", dialog =>
                {
                    Find<CheckBox>(dialog, "mappingEnabledCheckBox").Checked = true;
                    Find<ComboBox>(dialog, "localNetworkAddressComboBox").Text = "192.0.2.10";
                    // The surrounding spaces are there to be trimmed on save: the assertion below
                    // expects the bare name.
                    Find<TextBox>(dialog, "externalNetworkAddressTextBox").Text = " vms.example.com ";
                    // The overview opens from a button of the settings dialog while that dialog is
                    // still modal. This InDialog therefore nests inside the outer edit, and its
                    // Idle hook fires from the inner loop.
                    InDialog("PortMappingOverviewDialog", overview =>
                    {
                        var grid = Find<DataGridView>(overview, "entriesGrid");
                        // The row whose private port is 5390 is selected as the template for the
                        // entry that Add creates.
                        DataGridViewRow serverRow = grid.Rows.Cast<DataGridViewRow>().First(r => ((IPortMappingEntryViewModel)r.DataBoundItem).PrivatePort == 5390);
                        Assert.Equal("192.0.2.10", ((IPortMappingEntryViewModel)serverRow.DataBoundItem).PrivateAddress);
                        serverRow.Selected = true;
                        Find<Button>(overview, "addButton").PerformClick();
                        var added = (IPortMappingEntryViewModel)grid.Rows[grid.Rows.Count - 1].DataBoundItem;
                        Assert.Equal("192.0.2.11", added.PrivateAddress);
                        // As the grid's cell edit would.
                        added.PublicPort = 60080;
                        Find<Button>(overview, "okButton").PerformClick();
                    }, () => Find<Button>(dialog, "showPortMappingsButton").PerformClick());
                    Find<Button>(dialog, "okButton").PerformClick();
                }, () => GuiHost.CommandMgr.Execute("RemoteAccessSettings"));

                // Single shows that the dialog updated the one settings object seeded by
                // InConfiguration rather than adding a second one.
                var settings = broker.GetAllObjects<PortMappingSettingsDataObject>().Single();
                Assert.True(settings.PortMappingEnabled);
                Assert.Equal("192.0.2.10", settings.ServerLocalAddress);
                Assert.Equal("vms.example.com", settings.ServerExternalAddressOrDnsName);
                // Only the added entry is marked ManualEntry. Its local address joins address and
                // port, and a public port set by hand is saved as fixed.
                PortMappingDataObject mapping = broker.GetAllObjects<PortMappingDataObject>().Single(m => m.ManualEntry);
                Assert.Equal("192.0.2.11:5390", mapping.LocalAddress);
                Assert.Equal(60080, mapping.PublicPort);
                Assert.True(mapping.PublicPortFixed);
            }));
        }

        [Fact]
        public void An_empty_range_list_with_port_mapping_enabled_keeps_the_dialog_open_and_saves_nothing()
        {
            Sta.Run(() => InConfiguration(broker =>
            {
                InDialog("RemoteAccessSettingsDialog", dialog =>
                {
                    Find<CheckBox>(dialog, "mappingEnabledCheckBox").Checked = true;
                    // With mapping switched on and no port range left, OK is answered by a message
                    // box. That box is matched by type name, not by Name.
                    Find<ListView>(dialog, "portRangesListView").Items.Clear();
                    InDialog("MessageBox", box => box.Close(), () => Find<Button>(dialog, "okButton").PerformClick(), byType: true);
                    // The settings dialog is still shown after the box closes, so the test closes
                    // it itself. Because nothing was saved, the seeded object keeps mapping off
                    // and no mapping exists.
                    Assert.True(dialog.Visible);
                    dialog.Close();
                }, () => GuiHost.CommandMgr.Execute("RemoteAccessSettings"));

                var settings = broker.GetAllObjects<PortMappingSettingsDataObject>().Single();
                Assert.False(settings.PortMappingEnabled);
                Assert.Empty(broker.GetAllObjects<PortMappingDataObject>());
            }));
        }

        [Fact]
        public void The_RRAS_command_joined_in_P4s_wiring_opens_its_dialog_on_the_local_machine()
        {
            // 119 has no entry point: its command reaches P4's command manager through the Bootstrap wiring.
            bool shown = false;
            Sta.Run(() => InConfiguration(broker =>
            {
                InDialog("RrasConfigurationDialog", dialog =>
                {
                    shown = true;
                    Assert.Contains(dialog.Controls.OfType<ComboBox>(), c => c.Text == "localhost");
                    dialog.Close();
                }, () => GuiHost.CommandMgr.Execute("RRAS Configuration"), byType: true);
            }));
            // This is checked after Sta.Run returns, so a dialog that never appeared fails the
            // test instead of passing unnoticed.
            Assert.True(shown);
        }

        /// <summary>
        /// Builds a temporary folder that holds the rewritten wiring, the plug-in list and the
        /// repository file. It seeds one settings object and runs the test on that broker. Whatever
        /// happens, it then puts the previous repository access back.
        /// </summary>
        private static void InConfiguration(Action<ObjectBroker> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ras118_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The shipped Bootstrap.xml is taken from four levels above the output folder. Its
            // GuiApplication and ServerInformationClient objects are replaced by the test's own
            // types, and every other object is copied as shipped.
            XDocument shipped = XDocument.Load(Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
            string wiring = Path.Combine(dir, "wiring.xml");
            new XDocument(new XElement("objects",
                shipped.Root.Elements("object").Where(o => !new[] { "GuiApplication", "ServerInformationClient" }.Contains((string)o.Attribute("id"))),
                new XElement("object", new XAttribute("id", "ServerInformationClient"), new XAttribute("type", typeof(ServerInformation).FullName + ", Ixdalin.Tests")),
                new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")))).Save(wiring);
            // The rewritten wiring is pushed as a file URI onto the stacked context provider
            // before the plug-in is loaded.
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            // The current access is saved first so the finally block can restore it even when the
            // test throws.
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    // The transaction is begun here and not committed in this method. Dialog saves
                    // and the test's reads all go through this one broker.
                    broker.Transaction.Begin();
                    // As the system settings package's upgrade adds it: mapping off, one range.
                    broker.Add(new PortMappingSettingsDataObject { PortMappingEnabled = false, PortRanges = { new PortRangeDataObject(50000, 65535) } });
                    // Code that goes through ObjectRepositoryAccess now reaches this broker
                    // through the BrokerAccess proxy.
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                        // The list names one assembly by its full path, the one that holds
                        // IPortMappingOverviewViewModel, so only that plug-in is loaded.
                        File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(IPortMappingOverviewViewModel).Assembly.Location + "\" /></PlugIns>");
                        var loader = new XmlBatchLoader();
                        loader.Load(list);
                        test(broker);
                        loader.Unload();
                    }
                    finally
                    {
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Opens a dialog with open and works on it with edit from an Application.Idle handler,
        /// which first fires once the modal dialog's loop is running. The handler looks for the
        /// newest visible form that matches, by Name or by type name when byType is set. It returns
        /// and waits for the next Idle until such a form shows, then unhooks itself so edit runs
        /// once.
        /// </summary>
        private static void InDialog(string name, Action<Form> edit, Action open, bool byType = false)
        {
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // LastOrDefault picks the most recently opened match, which is the inner dialog
                // when dialogs are nested.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => (byType ? f.GetType().Name.Contains(name) : f.Name == name) && f.Visible);
                if (dialog == null) return;
                // The handler is removed before edit runs, so a nested InDialog inside edit does
                // not trigger this one again.
                Application.Idle -= idle;
                try
                {
                    edit(dialog);
                }
                catch (Exception x)
                {
                    failure = x;
                    dialog.Close();
                }
            };
            Application.Idle += idle;
            open();
            if (failure != null) throw failure;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // The search covers every nested control. Single throws when the name is missing or
            // found twice, so a renamed control fails the test at once.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>The server's host name and addresses as P1's server information service gives them.</summary>
        public class ServerInformation : IServerInformationClient
        {
            public TimeZoneInfo TimeZoneInfo => TimeZoneInfo.Utc;

            public string TimeZoneWarningMessage => string.Empty;

            public string GetHostName() => "vms-server";

            public IList<string> GetAddresses() => new[] { "192.0.2.10" };
        }
    }
}
