/*
 * Drives the ACS add/edit dialog on an STA thread against a file-backed broker. The dialog checks
 * the typed address with the network address validator built from that broker and connects through
 * AcsConnector, whose ACS is set up as files under the folder named by ACS_STANDIN_DIR.
 * RunWithDialog prepares that folder, opens the broker in a transaction, runs the test body and
 * always clears the variable and deletes the folder. A failure inside the thread is carried back
 * and reported on the calling thread. Control finds a control by name at any depth under the
 * dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Vms.Config.AcsExtensions.Forms;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp;
using Ixdalin.Vms.Shared.Access.AcsWrapper;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.OtherDevices.AccessControl;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>
    /// The ACS extension's (097) add/edit dialog on the configuration's network address validator (095) and the
    /// ACS stand-in's connector (an ACS is a folder: its user and its entity tree).
    /// </summary>
    public class AcsExtensionTests
    {
        [Fact]
        public void Dialog_connects_to_the_acs_counts_its_entities_and_offers_ok_only_then()
        {
            RunWithDialog((broker, acsDir) =>
            {
                // The list holds two controllers, two entrances, two readers, two doors, two
                // relays and four inputs, which are the counts asserted after connecting.
                File.WriteAllLines(Path.Combine(acsDir, "entities"), new[]
                {
                    "controller C1", "relay R1", "relay R2", "input I1", "input I2", "input I3", "input I4",
                    "entrance E1", "reader RD1", "door D1", "entrance E2", "reader RD2", "door D2", "controller C2",
                });
                using (var dialog = Show(new AddEditAcsSystemDialog(new NetworkValidatorFactory().Create(broker), new AcsConnector())))
                {
                    Fill(dialog, "127.0.0.1", "admin", "pw");
                    // Filled fields alone do not enable OK; it waits for a successful connect.
                    Assert.False(Control<UltraButton>(dialog, "buttonOk").Enabled);
                    Control<UltraButton>(dialog, "buttonConnect").PerformClick();

                    // Each count box is named tbNumberOf plus the entity kind, and the expected
                    // values are in the same order as the names.
                    Assert.Equal(new[] { "2", "2", "2", "2", "2", "4" }, new[] { "Controllers", "Entrances", "Readers", "Doors", "ControllerRelays", "ControllerInputs" }
                        .Select(name => Control<TextBox>(dialog, "tbNumberOf" + name).Text));
                    Assert.True(Control<UltraButton>(dialog, "buttonOk").Enabled);
                    // The bare host typed in the address box comes back as an https URL with port
                    // 62904 added.
                    Assert.Equal(new Uri("https://127.0.0.1:62904"), dialog.Url);
                    Assert.Equal("admin", dialog.Username);
                }
            });
        }

        [Fact]
        public void Address_of_a_configured_acs_is_refused_for_a_new_one_but_not_when_that_acs_is_edited()
        {
            RunWithDialog((broker, acsDir) =>
            {
                // An ACS already configured with this URL makes the address taken for the
                // validator built next.
                broker.Add(new AccessControlSystemDeviceDataObject { DisplayName = "ACS", NetworkAddress = "https://127.0.0.1:62904" });
                var validator = new NetworkValidatorFactory().Create(broker);
                using (var dialog = Show(new AddEditAcsSystemDialog(validator, new AcsConnector())))
                {
                    Fill(dialog, "127.0.0.1", "admin", "pw");
                    // Typing the address is enough to trigger validation, and Connect stays
                    // disabled while the address is refused.
                    Assert.Equal("The network address is already used by another device.", Control<Label>(dialog, "lbStatus").Text);
                    Assert.False(Control<UltraButton>(dialog, "buttonConnect").Enabled);
                }
                // The edit overload takes the existing URL, user and password. The ACS's own
                // address is accepted there, but "wrong" does not match the pw in the user file,
                // so the connect fails and OK stays disabled.
                using (var dialog = Show(new AddEditAcsSystemDialog(validator, new AcsConnector(), new Uri("https://127.0.0.1:62904"), "admin", "wrong")))
                {
                    Assert.True(Control<UltraButton>(dialog, "buttonConnect").Enabled);
                    Control<UltraButton>(dialog, "buttonConnect").PerformClick();
                    Assert.Equal("The connection to the access control system failed.", Control<Label>(dialog, "lbStatus").Text);
                    Assert.False(Control<UltraButton>(dialog, "buttonOk").Enabled);
                }
            });
        }

        /// <summary>
        /// Runs the test body on its own STA thread with a fresh temporary folder, a configured
        /// user and an open broker transaction, and fails the calling test if the body threw.
        /// </summary>
        private static void RunWithDialog(Action<ObjectBroker, string> test)
        {
            // Assertion failures thrown on the worker thread would not reach xUnit, so they are
            // kept here and reported through Assert.Null once the thread has joined.
            Exception failure = null;
            var thread = new Thread(() =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "ext097_" + Guid.NewGuid().ToString("N"));
                // The folder's name is the URL asserted in the tests with its ':' and '/'
                // characters written as underscores.
                string acsDir = Path.Combine(dir, "https___127.0.0.1_62904_");
                Directory.CreateDirectory(acsDir);
                // The user file holds user and password as admin:pw, the credentials the first
                // test connects with.
                File.WriteAllText(Path.Combine(acsDir, "user"), "admin:pw");
                // The environment variable is process-wide, so the finally block clears it before
                // the folder is deleted.
                Environment.SetEnvironmentVariable("ACS_STANDIN_DIR", dir);
                try
                {
                    RegisterCorePackages.Register();
                    using (var storage = new StorageManager(new FileStorage()))
                    {
                        storage.Open(Path.Combine(dir, "elements.gartevo"));
                        using (var broker = new ObjectBroker(storage))
                        {
                            broker.Transaction.Begin();
                            // The test body runs with the transaction begun, and no Persist is
                            // called.
                            test(broker, acsDir);
                        }
                    }
                }
                catch (Exception e) { failure = e; }
                finally
                {
                    Environment.SetEnvironmentVariable("ACS_STANDIN_DIR", null);
                    Directory.Delete(dir, true);
                }
            });
            // Windows Forms controls need a single-threaded apartment, which the runner's own
            // thread may not provide.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            Assert.Null(failure);
        }

        private static AddEditAcsSystemDialog Show(AddEditAcsSystemDialog dialog)
        {
            // The dialog is shown modelessly, so the test keeps control and drives its controls
            // directly.
            dialog.Show();
            return dialog;
        }

        private static void Fill(Form dialog, string address, string user, string password)
        {
            Control<TextBox>(dialog, "tbNetworkAddress").Text = address;
            Control<TextBox>(dialog, "tbUsername").Text = user;
            Control<TextBox>(dialog, "tbPassword").Text = password;
        }

        private static T Control<T>(Control parent, string name) where T : Control
        {
            // Single throws when no control or more than one control has the name, so a renamed
            // control fails the test at once.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
