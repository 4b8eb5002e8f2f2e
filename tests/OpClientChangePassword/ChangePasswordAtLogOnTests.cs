using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Tests.WcfServices;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.ChangePassword;
using Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Xunit;

namespace Ixdalin.Tests.OpClientChangePassword
{
    /// <summary>
    /// P2's change of password at the log-on: from the log-on dialog of 243's application, the change-password dialog
    /// (049) its authentifier opens, against P1's services (its change-password service 430 on 188's user
    /// authentication, as P1 wires them) on a new configuration, whose Admin has the empty password to be changed;
    /// after the change the log-on goes on and ends at the licence refusal.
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
                "log-on: The log-on failed.",
                "ended",
                "Success Admin",
                "AccessDenied",
            }, results);
        }
    }

    /// <summary>P1's side: the services P2's log-on and its change of password reach, on the test's configuration.</summary>
    public class ChangePasswordRun : AuthenticationRun
    {
        public string[] Run(string file, ChangePasswordDialogRun dialog) => Run(file, () =>
        {
            string[] shown = dialog.Run("Admin", new[] { "wrong", "Admin-Pass-1" }, new[] { string.Empty, "short" }, new[] { string.Empty, "adminpass1" },
                new[] { string.Empty, "Admin-Pass-1" });
            return shown.Concat(new[] { LogOn("Admin", "Admin-Pass-1"), LogOn("Admin", string.Empty) }).ToArray();
        }, "VersionInformationServiceHost;UserAuthenticationService;DataAccessServiceHost;AuthenticationServiceHost;ChangePasswordServiceHost");
    }

    /// <summary>
    /// P2's side, in an application domain reading P2's settings (243's app.config): the application started as its
    /// entry point starts it (Bootstrap and Authentication wiring), its log-on dialog on the main server 127.0.0.1 as on
    /// a first start.
    /// </summary>
    public class ChangePasswordDialogRun : MarshalByRefObject
    {
        /// <summary>
        /// Logs the user on with the empty password in the log-on dialog (again until the change-password dialog comes);
        /// in that dialog
        /// enters each (old, new) pair, new twice, with OK and gives the bottom status after each refused pair; then
        /// gives the log-on dialog's status once it is shown again, cancels it and gives "ended" once the start returned.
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
                var application = ServiceProvider.GetObject<IGuiApplication>("GuiApplication");
                provider.PushContext(section.ObjectDefinitions("Authentication", Condition.Allways));

                Control Find(Form form, string name) => ControlTree.Descendants(form).First(c => c.Name == name);
                int entered = 0, ticks = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var change = System.Windows.Forms.Application.OpenForms.OfType<OcGuiChangePasswordDataProvider>().FirstOrDefault(f => f.Visible);
                    var logOn = System.Windows.Forms.Application.OpenForms.OfType<OcGuiAuthDataProvider>().FirstOrDefault(f => f.Visible);
                    if (change != null)
                    {
                        if (entered > 0)
                        {
                            string status = Find(change, "labelStatus").Text;
                            shown.Add(status.Split('\n').Last().Trim() + (Find(change, "textBoxOldPassword").Text.Length == 0 && entries[entered - 1][0].Length > 0 ? " (old password cleared)" : string.Empty));
                        }

                        Find(change, "textBoxOldPassword").Text = entries[entered][0];
                        Find(change, "textBoxNewPassword").Text = Find(change, "textBoxRepeatPassword").Text = entries[entered][1];
                        entered++;
                        ((Button)Find(change, "btnOK")).PerformClick();
                    }
                    else if (logOn != null && ++ticks > 5)
                    {
                        ticks = 0;
                        if (entered == 0)
                        {
                            // Until the change-password dialog came: another try (the first, while the test host still
                            // starts P1's services, may find the server not answering yet).
                            Find(logOn, "txtUser").Text = userName;
                            Find(logOn, "txtPassword").Text = string.Empty;
                            ((Button)Find(logOn, "btnOK")).PerformClick();
                        }
                        else
                        {
                            shown.Add("log-on: " + Find(logOn, "labelStatus").Text);
                            ((Button)Find(logOn, "btnCancel")).PerformClick();
                        }
                    }
                };
                timer.Start();
                application.Start();
                timer.Dispose();
                shown.Add("ended");
            });
            return shown.ToArray();
        }
    }
}
