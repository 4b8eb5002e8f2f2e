using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Tests.ConfigWizard;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using Xunit;

namespace Ixdalin.Tests.OpClientLogOn
{
    /// <summary>
    /// P2's side of the log-on, in a domain that reads P2's settings (243's app.config): its Bootstrap and
    /// Authentication wiring, the server manager they make and the log-on dialog of its start.
    /// </summary>
    public class OpClientRun : MarshalByRefObject
    {
        private static string Wiring(string name) => "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "OpClient", name);

        /// <summary>The log-on dialog's server check (049's verifier as the dialog makes it) for the main server.</summary>
        public bool CheckServer(string server)
        {
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { Wiring("Authentication.xml") });
            var manager = ServiceProvider.GetObject<CentralServerManager>("CentralServerManager");
            manager.SetNewMainServer(server, () => CancellationToken.None);
            return OcGuiAuthDataProvider.CreateServerConnectionVerifier(manager).IsServerReachable();
        }

        /// <summary>
        /// The results the dialog's authentifier (049's OcAuthentifier, through its helper) gets at the main server
        /// 127.0.0.1 for each user and password.
        /// </summary>
        public string[] LogOn(params string[] userAndPassword)
        {
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { Wiring("Authentication.xml") });
            var manager = ServiceProvider.GetObject<CentralServerManager>("CentralServerManager");
            manager.SetNewMainServer("127.0.0.1", () => CancellationToken.None);
            var results = new List<string>();
            for (int i = 0; i < userAndPassword.Length; i += 2)
            {
                var credentials = new PasswordUserCredentials(userAndPassword[i], userAndPassword[i + 1]);
                results.Add(OpClientAuthenticationHelper.CheckCredentialsAndSchedule(manager, credentials, credentials).ToString());
            }

            return results.ToArray();
        }

        /// <summary>
        /// Starts P2's application as its entry point does and, in its log-on dialog, logs anna on with each password
        /// in turn; after each OK notes whether the dialog is still open and its status line, then cancels. Returns
        /// the status line before the first OK, the notes, and "ended" once the start has returned.
        /// </summary>
        public string[] LogOnThroughTheDialog(params string[] passwords)
        {
            var seen = new List<string>();
            Sta.Run(() =>
            {
                var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
                provider.PushContext(new[] { Wiring("Bootstrap.xml") });
                var application = ServiceProvider.GetObject<IGuiApplication>("GuiApplication");
                provider.PushContext(new[] { Wiring("Authentication.xml") });

                int ticks = 0, step = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 500 };
                timer.Tick += (sender, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.OfType<OcGuiAuthDataProvider>().FirstOrDefault();
                    // The server check runs every few seconds: the status line has settled after some ticks.
                    if (dialog == null || ++ticks < 8)
                    {
                        return;
                    }

                    timer.Stop();
                    Control Find(string name) => ControlTree.Descendants(dialog).First(c => c.Name == name);
                    string Status() => Find("labelStatus").Visible ? Find("labelStatus").Text : string.Empty;
                    if (step == 0)
                    {
                        seen.Add(Status());
                    }

                    if (step < passwords.Length)
                    {
                        Find("txtUser").Text = "anna";
                        Find("txtPassword").Text = passwords[step++];
                        ((Button)Find("btnOK")).PerformClick();
                        seen.Add((dialog.Visible ? "open: " : "closed: ") + Status());
                        timer.Start();
                    }
                    else
                    {
                        ((Button)Find("btnCancel")).PerformClick();
                    }
                };
                timer.Start();
                application.Start();
                timer.Dispose();
                seen.Add("ended");
            });
            return seen.ToArray();
        }
    }

    /// <summary>P1 (in an application domain of its own) with the user anna: its version, user authentication and data access services.</summary>
    public sealed class P1WithAnna : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "oclogon_" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly AppDomain domain;
        private readonly FileTransferServer server;

        public P1WithAnna()
        {
            string database = Path.Combine(dir, "elements.gartevo");
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(dir, "p1.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config"))
                .Replace("<add key=\"Database\" value=\"elements.gartevo\" />", "<add key=\"Database\" value=\"" + database + "\" />"));
            domain = AppDomain.CreateDomain("P1-OpClientLogOn", null, new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = config });
            server = (FileTransferServer)domain.CreateInstanceAndUnwrap(typeof(FileTransferServer).Assembly.FullName, typeof(FileTransferServer).FullName);
            server.Start(database, "VersionInformationServiceHost;UserAuthenticationService;DataAccessServiceHost");
        }

        public void Dispose()
        {
            server.Stop();
            AppDomain.Unload(domain);
            Directory.Delete(dir, true);
        }
    }

    public class OpClientLogOnTests : IClassFixture<P1WithAnna>
    {
        private static T Run<T>(Func<OpClientRun, T> run)
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain p2 = AppDomain.CreateDomain("P2-LogOn", null, new AppDomainSetup
            {
                ApplicationBase = baseDirectory,
                ConfigurationFile = Path.Combine(baseDirectory, "OpClientLogOn", "OperatorClient.exe.config"),
            });
            try
            {
                return run((OpClientRun)p2.CreateInstanceAndUnwrap(typeof(OpClientRun).Assembly.FullName, typeof(OpClientRun).FullName));
            }
            finally
            {
                X11.Unload(p2);
            }
        }

        [Fact]
        public void TheLogOnDialogsCheckFindsTheServerThatAnswersAndNoneWhereNoServerRuns()
        {
            Assert.True(Run(p2 => p2.CheckServer("127.0.0.1")));
            Assert.False(Run(p2 => p2.CheckServer("127.0.0.2")));
        }

        [Fact]
        public void TheAuthentifierGetsTheServersRefusalOfAWrongPasswordOfTheLicenceAndOfAPasswordToChange()
        {
            string[] results = Run(p2 => p2.LogOn("anna", "Wrong-1", "anna", UserMaker.Password, "Admin", string.Empty));

            Assert.Equal(new[] { "AccessDenied", "AccessDenied", "UserMustChangePassword" }, results);
        }

        [Fact]
        public void ARefusedLogOnKeepsTheDialogOpenWithTheRefusalAndCancelEndsTheClient()
        {
            string[] seen = Run(p2 => p2.LogOnThroughTheDialog("Wrong-1", UserMaker.Password));

            Assert.Equal(new[] { string.Empty, "open: The log-on failed.", "open: The log-on failed.", "ended" }, seen);
        }
    }
}
