/*
 * Runs the LDAP server settings plug-in on an STA thread, the way the configuration client loads
 * it. The test writes a wiring file that keeps four objects from the shipped bootstrap wiring and
 * adds a test GUI application. It opens an empty file repository and routes repository access
 * through that repository's broker, then loads the plug-in from a one-entry plug-in list. The
 * dialog is then opened three times through its command: to enter and save settings, to check them
 * and change two of them, and to check the changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using ObjectRepository;
using ObjectRepository.Packages.Ldap;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.UserAccessManagement
{
    /// <summary>
    /// 130 as P4 loads it: named in a plug-in list, its LDAP server settings dialog opened by its command through
    /// P4's command manager, on P4's wiring of the LDAP service (313 over LatestBroker, here the test's broker).
    /// </summary>
    public class LdapServerSettingsTests
    {
        [Fact]
        public void TheDialogSavesTheServerSettingsIntoTheConfigurationAndShowsThemWhenOpenedAgain()
        {
            Sta.Run(() =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "ldap130_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // Climbs four directories up from the test output directory to reach the shipped
                // bootstrap wiring, so the test depends on that directory layout.
                XDocument shipped = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
                string wiring = Path.Combine(dir, "wiring.xml");
                // Copies just the four objects picked by id and adds a GuiApplication object of
                // the test's own type.
                new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => new[] { "CommandMgr", "RrasConfigurationCommand", "LatestBroker", "UserAuthenticationLdap" }.Contains((string)o.Attribute("id"))),
                    new XElement("object", new XAttribute("id", "GuiApplication"), new XAttribute("type", typeof(TestGuiApplication).FullName + ", Ixdalin.Tests")))).Save(wiring);
                // The written wiring is pushed as a file URL context before any service lookup
                // takes place.
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

                // Kept so the finally block can restore the process-wide repository access after
                // the test.
                IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                TypeManager.RegisterPackages(typeof(LdapSettingsDataObject).Assembly);
                using (var storage = new StorageManager(new FileStorage()))
                {
                    // The file is new in a fresh directory, so the repository starts without any
                    // LDAP settings.
                    storage.Open(Path.Combine(dir, "elements.gartevo"));
                    using (var broker = new ObjectBroker(storage))
                    {
                        broker.Transaction.Begin();
                        // A proxy over this broker replaces the repository access, so the
                        // plug-in's reads and writes land in the test's broker.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                        try
                        {
                            string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                            // The plug-in list names the assembly by its full path in the test
                            // output directory.
                            File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ixdalin.Vms.Config.UserAccessManagement.dll") + "\" /></PlugIns>");
                            var loader = new XmlBatchLoader();
                            loader.Load(list);

                            InDialog(dialog =>
                            {
                                // With no saved settings, the dialog opens with the secure
                                // connection checked.
                                Assert.True(Find<CheckBox>(dialog, "checkBoxSecure").Checked);
                                Find<TextBox>(dialog, "textBoxServer").Text = "127.0.0.1";
                                Find<TextBox>(dialog, "textBoxPort").Text = "1636";
                                Find<TextBox>(dialog, "textBoxLdapBasis").Text = "dc=example,dc=com";
                                Find<RadioButton>(dialog, "rbProxyUser").Checked = true;
                                Find<TextBox>(dialog, "textBoxProxyUser").Text = "cn=proxy";
                                Find<Button>(dialog, "buttonSaveToRepository").PerformClick();
                            });
                            // Single fails if the save stored no settings object or more than one.
                            LdapSettingsDataObject settings = broker.GetAllObjects<LdapSettingsDataObject>().Single();
                            Assert.Equal("127.0.0.1", settings.LdapServer);
                            // The port text "1636" is stored as the unsigned number 1636, the
                            // checked box is stored as 1, and the proxy-user choice leaves
                            // LdapAnonymousUser false.
                            Assert.Equal(1636u, settings.LdapServerPort);
                            Assert.Equal(1, settings.LdapSecureConnection);
                            Assert.Equal("dc=example,dc=com", settings.LdapUserBase);
                            Assert.False(settings.LdapAnonymousUser);
                            Assert.Equal("cn=proxy", settings.LdapProxyUser);

                            InDialog(dialog =>
                            {
                                Assert.Equal("1636", Find<TextBox>(dialog, "textBoxPort").Text);
                                Assert.True(Find<CheckBox>(dialog, "checkBoxSecure").Checked);
                                Assert.Equal("cn=proxy", Find<TextBox>(dialog, "textBoxProxyUser").Text);
                                // The dialog was just opened with nothing changed, so Save is
                                // disabled.
                                Assert.False(Find<Button>(dialog, "buttonSaveToRepository").Enabled);
                                Find<CheckBox>(dialog, "checkBoxSecure").Checked = false;
                                Find<TextBox>(dialog, "textBoxPort").Text = "1389";
                                Find<Button>(dialog, "buttonSaveToRepository").PerformClick();
                            });
                            InDialog(dialog =>
                            {
                                Assert.Equal("1389", Find<TextBox>(dialog, "textBoxPort").Text);
                                Assert.False(Find<CheckBox>(dialog, "checkBoxSecure").Checked);
                                // This pass only reads the values, so it closes the dialog without
                                // saving.
                                dialog.Close();
                            });
                            // The plug-in is unloaded before the original repository access is
                            // restored.
                            loader.Unload();
                        }
                        finally
                        {
                            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                        }
                    }
                }
                // Runs after the broker and the storage are disposed, so the repository file is
                // closed when the directory is removed.
                Directory.Delete(dir, true);
            });
        }

        /// <summary>
        /// Hooks Application.Idle before running the command, so the edit runs on an idle turn
        /// while the command is still executing. The handler detaches itself on its first call so
        /// the edit runs once. If the edit throws, the exception is stored and the dialog closed,
        /// so the command returns and the exception is rethrown to the test.
        /// </summary>
        private static void InDialog(Action<Form> edit)
        {
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // Takes the most recently opened form of that name; if it is not open yet, the
                // handler waits for the next idle turn.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Name == "LdapServerSettings");
                if (dialog == null) return;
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
            GuiHost.CommandMgr.Execute("LdapServerSettingsCommand");
            if (failure != null) throw failure;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches every nested control. Single throws if no control has the name, or more
            // than one does.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
