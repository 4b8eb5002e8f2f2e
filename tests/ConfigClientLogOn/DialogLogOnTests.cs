using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using AuthenticationData = Ixdalin.HostApplication.ApiHost.AuthenticationData;
using IApplication = Ixdalin.HostApplication.ApiHost.IApplication;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.ConfigWizard;
using Ixdalin.Vms.Client.Shared.Authentication;
using Xunit;

namespace Ixdalin.Tests.ConfigClientLogOn
{
    /// <summary>
    /// P4's start without /user: as its Bootstrap wiring makes it (340's application, in an application domain reading
    /// P4's app.config): its log-on dialogs, driven by the steps given, against P1's services. Each step names the dialog
    /// it expects, notes the outcome the dialog shows (its bottom status) and then types into its boxes and clicks OK (no
    /// entries: Cancel).
    /// </summary>
    public class DialogLogOnRun : MarshalByRefObject
    {
        public string[] Run(string[][] steps)
        {
            var shown = new List<string>();
            Sta.Run(() =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "lo340_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                XDocument shipped = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "340_ConfigClient", "Wiring", "ConfigClient", "Bootstrap.xml"));
                string wiring = Path.Combine(dir, "wiring.xml");
                new XDocument(new XElement("objects", shipped.Root.Elements("object").Where(o => (string)o.Attribute("id") == "GuiApplication"))).Save(wiring);
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
                IGuiApplication application = GuiHost.Application;

                var remaining = new Queue<string[]>(steps);
                EventHandler drive = (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (dialog == null || remaining.Count == 0 || dialog.GetType().Name != remaining.Peek()[0]) return;
                    string[] step = remaining.Dequeue();
                    shown.Add(step[0] + ": " + typeof(BaseClientLoginFormBase).GetField("statusTextBottom", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog));
                    for (int i = 1; i + 1 < step.Length; i += 2)
                    {
                        dialog.Controls.Find(step[i], true).Single().Text = step[i + 1];
                    }
                    ((Button)dialog.Controls.Find(step.Length > 1 ? "btnOK" : "btnCancel", true).Single()).PerformClick();
                };
                Application.Idle += drive;
                bool loggedOn = (bool)application.GetType().GetMethod("Authenticate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(application, null);
                Application.Idle -= drive;
                AuthenticationData credentials = application.AuthenticationData;
                shown.Add(loggedOn ? "logged on: " + credentials[0].UserName + "/" + credentials[0].Password : "not logged on");
                Directory.Delete(dir, true);
            });
            return shown.ToArray();
        }
    }

    public class DialogLogOnTests : IDisposable
    {
        private const string LogOnForm = "ConfigClientLoginForm";
        private const string ChangeForm = "ChangePasswordDuringLogonForm";
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lo340_" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A new system's Admin logs on with the empty password: the server asks for a change, the change dialog refuses a
        /// new password the group's rules refuse and stores a good one, and P4 is logged on with it. Started again, the
        /// old empty password is refused and the new one logs on.
        /// </summary>
        [Fact]
        public void A_forced_change_in_the_dialog_stores_the_new_password_which_then_logs_on()
        {
            string[][] results = AgainstP1(
                new[]
                {
                    new[] { LogOnForm, "user", "Admin", "password", string.Empty },
                    new[] { ChangeForm, "textBoxOldPassword", string.Empty, "textBoxNewPassword", "Admin-1", "textBoxRepeatPassword", "Admin-1" },
                    new[] { ChangeForm, "textBoxOldPassword", string.Empty, "textBoxNewPassword", "Admin-Pass-1", "textBoxRepeatPassword", "Admin-Pass-1" },
                },
                new[]
                {
                    new[] { LogOnForm, "user", "Admin", "password", string.Empty },
                    new[] { LogOnForm, "user", "Admin", "password", "Admin-Pass-1" },
                });

            Assert.Equal(new[]
            {
                "ConfigClientLoginForm: ",
                "ChangePasswordDuringLogonForm: ",
                "ChangePasswordDuringLogonForm: The new password is too short.",
                "logged on: Admin/Admin-Pass-1",
            }, results[0]);
            Assert.Equal(new[]
            {
                "ConfigClientLoginForm: ",
                "ConfigClientLoginForm: Wrong user name or password.",
                "logged on: Admin/Admin-Pass-1",
            }, results[1]);
        }

        /// <summary>
        /// A change the user cancels logs nobody on: the log-on dialog says the password must be changed, and its Cancel
        /// ends the log-on.
        /// </summary>
        [Fact]
        public void A_cancelled_change_leaves_the_user_not_logged_on()
        {
            string[][] results = AgainstP1(new[]
            {
                new[] { LogOnForm, "user", "Admin", "password", string.Empty },
                new[] { ChangeForm },
                new[] { LogOnForm },
            });

            Assert.Equal(new[]
            {
                "ConfigClientLoginForm: ",
                "ChangePasswordDuringLogonForm: ",
                "ConfigClientLoginForm: The user must change the password.",
                "not logged on",
            }, results[0]);
        }

        /// <summary>P1 (its user authentication, authentication, repository and change-password services) on a new configuration, and one P4 start per run of steps.</summary>
        private string[][] AgainstP1(params string[][][] runs)
        {
            string database = Path.Combine(dir, "elements.gartevo");
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(dir, "p1.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config"))
                .Replace("<add key=\"Database\" value=\"elements.gartevo\" />", "<add key=\"Database\" value=\"" + database + "\" />"));
            AppDomain p1 = AppDomain.CreateDomain("P1-DialogLogOn", null, new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = config });
            var server = (FileTransferServer)p1.CreateInstanceAndUnwrap(typeof(FileTransferServer).Assembly.FullName, typeof(FileTransferServer).FullName);
            server.Start(database, "UserAuthenticationService;ServiceBouncerService;RepositoryServiceHost;AuthenticationServiceHost;ChangePasswordServiceHost");
            try
            {
                return runs.Select(steps =>
                {
                    var setup = new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = Path.Combine(baseDirectory, "ConfigClientLogOn", "ConfigClient.exe.config") };
                    AppDomain p4 = AppDomain.CreateDomain("P4-DialogLogOn", null, setup);
                    var run = (DialogLogOnRun)p4.CreateInstanceAndUnwrap(typeof(DialogLogOnRun).Assembly.FullName, typeof(DialogLogOnRun).FullName);
                    string[] shown = run.Run(steps);
                    X11.Unload(p4);
                    return shown;
                }).ToArray();
            }
            finally
            {
                server.Stop();
                AppDomain.Unload(p1);
            }
        }
    }
}
