using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Tests.WcfServices;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using Xunit;

namespace Ixdalin.Tests.OpClientChangePassword
{
    /// <summary>
    /// P2's change of password at the log-on: the change-password dialog (049) as 243's application makes it on the
    /// server manager of its Authentication wiring, against P1's change-password service (430, on 188's user
    /// authentication as P1 wires them) on a new configuration, whose Admin has the empty password to be changed.
    /// </summary>
    public class ChangePasswordAtLogOnTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "cp430_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void TheDialogShowsTheServersRefusalsAndAfterAGoodChangeTheNewPasswordLogsOn()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain p2 = AppDomain.CreateDomain("P2-ChangePassword", null, new AppDomainSetup
            {
                ApplicationBase = baseDirectory,
                ConfigurationFile = Path.Combine(baseDirectory, "OpClientChangePassword", "OperatorClient.exe.config"),
            });
            var dialog = (ChangePasswordDialogRun)p2.CreateInstanceAndUnwrap(typeof(ChangePasswordDialogRun).Assembly.FullName, typeof(ChangePasswordDialogRun).FullName);
            string[] results;
            try
            {
                results = P1Domain.Create<ChangePasswordRun>().Run(file, dialog);
            }
            finally
            {
                X11.Unload(p2);
            }

            Assert.Equal(new[]
            {
                "The old password is wrong. (old password cleared)",
                "The new password is too short.",
                "The new password is not complex enough.",
                "changed Admin/Admin-Pass-1",
                "Success Admin",
                "AccessDenied",
            }, results);
        }
    }

    /// <summary>P1's side: its user authentication, authentication and change-password services on the test's configuration.</summary>
    public class ChangePasswordRun : AuthenticationRun
    {
        public string[] Run(string file, ChangePasswordDialogRun dialog) => Run(file, () =>
        {
            string[] shown = dialog.Run("Admin", new[] { "wrong", "Admin-Pass-1" }, new[] { string.Empty, "short" }, new[] { string.Empty, "adminpass1" },
                new[] { string.Empty, "Admin-Pass-1" });
            string[] changed = shown.Last().Split(' ', '/');
            return shown.Concat(new[] { LogOn(changed[1], changed[2]), LogOn("Admin", string.Empty) }).ToArray();
        }, "UserAuthenticationService;AuthenticationServiceHost;ChangePasswordServiceHost");
    }

    /// <summary>
    /// P2's side, in an application domain reading P2's settings (243's app.config): the Bootstrap and Authentication
    /// wiring pushed as the application pushes them, the main server 127.0.0.1 as on a first start, the
    /// change-password dialog made as the application makes it for its authentifier.
    /// </summary>
    public class ChangePasswordDialogRun : MarshalByRefObject
    {
        /// <summary>
        /// Opens the dialog for the user and enters each (old, new) pair, new twice, with OK; gives the bottom status after
        /// each refused pair, then "changed user/password" from the dialog's authentication data once it closed with OK.
        /// </summary>
        public string[] Run(string userName, params string[][] entries)
        {
            var shown = new List<string>();
            Sta.Run(() =>
            {
                var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
                var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
                var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
                provider.PushContext(section.ObjectDefinitions("Bootstrap", Condition.Allways));
                provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));
                var manager = ServiceProvider.GetObject<CentralServerManager>("CentralServerManager");
                manager.SetNewMainServer("127.0.0.1", () => CancellationToken.None);
                var dialog = new OcGuiChangePasswordDataProvider(ServiceProvider.GetObject<IGuiApplication>("GuiApplication"), AuthApplicationType.OperatorClient, manager);

                TextBox Box(string name) => ControlTree.Descendants(dialog).OfType<TextBox>().Single(t => t.Name == name);
                int entered = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    if (!dialog.Visible)
                    {
                        return;
                    }

                    if (entered > 0)
                    {
                        string status = ControlTree.Descendants(dialog).Single(c => c.Name == "labelStatus").Text;
                        shown.Add(status.Split('\n').Last().Trim() + (Box("textBoxOldPassword").Text.Length == 0 && entries[entered - 1][0].Length > 0 ? " (old password cleared)" : string.Empty));
                    }

                    if (entered == entries.Length)
                    {
                        dialog.DialogResult = DialogResult.Cancel;
                        return;
                    }

                    Box("textBoxOldPassword").Text = entries[entered][0];
                    Box("textBoxNewPassword").Text = Box("textBoxRepeatPassword").Text = entries[entered][1];
                    entered++;
                    ControlTree.Descendants(dialog).OfType<Button>().Single(b => b.Name == "btnOK").PerformClick();
                };
                timer.Start();
                bool changed = dialog.ChangePassword(userName);
                timer.Stop();
                if (changed)
                {
                    shown.Add("changed " + dialog.AuthenticationData[0].UserName + "/" + dialog.AuthenticationData[0].Password);
                }
            });
            return shown.ToArray();
        }
    }
}
