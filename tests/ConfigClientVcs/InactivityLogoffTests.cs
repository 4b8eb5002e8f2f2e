/*
 * Tests the inactivity logoff plug-in of the configuration client. The first test checks that the
 * plug-in is named in the shipped plug-in list, loads it through the plug-in loader, and expects a
 * logoff restart once the application starts. The second test checks that unenforced settings
 * never cause a restart, and that a suspension holds until the monitor is restarted. WithSettings
 * supplies an application resolved from a temporary wiring file, plus a broker whose system
 * settings set enforcement and a zero-minute timeout. The application records each restart request
 * in a shared static list, which WaitForRestarts polls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Config.InactivityLogoffConfig;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientVcs
{
    /// <summary>P4's application as the inactivity logoff sees it: it records the restarts asked of it.</summary>
    public class LogoffApplication : TestGuiApplication, IApplication
    {
        /// <summary>
        /// Static and shared by all tests, so every access is locked, and WithSettings clears it
        /// before each body runs.
        /// </summary>
        public static readonly List<string> Restarts = new List<string>();

        void IApplication.Restart(string message, bool restartingApplication, bool restartWithNewLogon)
        {
            // Requests that ask for a new logon get the suffix, which is why the first test
            // expects "Inactivity logoff (new logon)".
            lock (Restarts) Restarts.Add(message + (restartWithNewLogon ? " (new logon)" : string.Empty));
        }
    }

    /// <summary>
    /// The configuration client's inactivity logoff (388) as P4 loads it: named in P4's plug-in list, loaded by the
    /// host's plug-in loader, started with the application; the system settings are the test broker's.
    /// </summary>
    public class InactivityLogoffTests
    {
        [Fact]
        public void Loaded_from_p4s_list_it_logs_the_user_off_when_the_settings_enforce_it()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs four folders up from the output directory to reach the plug-in list shipped
            // in 340_ConfigClient.
            string shipped = Path.Combine(bin, "..", "..", "..", "..", "340_ConfigClient", "ConfigClientPlugins.xml");
            string name = typeof(InactivityEntryPoint).Assembly.GetName().Name + ".dll";
            // Matches the bare file name, as the shipped list names assemblies that way; the
            // temporary list below uses the full location instead.
            Assert.Contains(XDocument.Load(shipped).Root.Elements("PlugIn"), p => (string)p.Attribute("Assembly") == name);

            WithSettings(true, app =>
            {
                string list = Path.Combine(Path.GetTempPath(), "plugins388_" + Guid.NewGuid().ToString("N") + ".xml");
                File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + typeof(InactivityEntryPoint).Assembly.Location + "\" /></PlugIns>");
                var loader = new XmlBatchLoader();
                loader.Load(list);
                // With the timeout at zero minutes, an enforced logoff is due as soon as the
                // started application runs the monitor.
                app.Start();
                // WaitForRestarts gives up after about two seconds, in which case this assertion
                // fails on an empty array.
                Assert.Equal(new[] { "Inactivity logoff (new logon)" }, WaitForRestarts());
                loader.Unload();
            });
        }

        [Fact]
        public void Unenforced_it_never_logs_off_and_a_suspension_lasts_until_the_restart()
        {
            WithSettings(false, app =>
            {
                // With enforcement off, restarting the monitor must not request a logoff even
                // though the timeout is zero.
                InactivityEntryPoint.RestartInactivityMonitor();
                Assert.Empty(WaitForRestarts());
                InactivityEntryPoint.SuspendInactivityMonitor();
                Assert.True(InactivityEntryPoint.IsSuspended);
                InactivityEntryPoint.RestartInactivityMonitor();
                Assert.False(InactivityEntryPoint.IsSuspended);
            });
        }

        /// <summary>
        /// Polls every 100 ms up to 20 times, about two seconds, and stops early at the first
        /// recorded restart. The returned snapshot may be empty.
        /// </summary>
        private static string[] WaitForRestarts()
        {
            for (int i = 0; i < 20; i++)
            {
                lock (LogoffApplication.Restarts) if (LogoffApplication.Restarts.Count > 0) break;
                Thread.Sleep(100);
            }
            lock (LogoffApplication.Restarts) return LogoffApplication.Restarts.ToArray();
        }

        /// <summary>Runs the body with the logoff enforced or not after 0 minutes, and P4's application.</summary>
        private static void WithSettings(bool enforce, Action<LogoffApplication> body)
        {
            string dir = Path.Combine(Path.GetTempPath(), "logoff388_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string wiring = Path.Combine(dir, "wiring.xml");
            // The wiring maps GuiApplication to LogoffApplication, so resolving IGuiApplication
            // below yields the recording application.
            File.WriteAllText(wiring, $"<objects><object id='GuiApplication' type='{typeof(LogoffApplication).FullName}, Ixdalin.Tests'/></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            var app = (LogoffApplication)ServiceProvider.GetObject<Ixdalin.HostApplication.GuiHost.IGuiApplication>();
            // Cleared after resolving the application, so restarts recorded by an earlier test are
            // not counted.
            lock (LogoffApplication.Restarts) LogoffApplication.Restarts.Clear();

            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            RegisterCorePackages.Register();
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    new SystemSettingsPackage().Install(broker);
                    var settings = broker.GetFirst<SystemSettingsDataObject>();
                    settings.AutoLogoffEnforce = enforce;
                    // Zero minutes makes an enforced logoff due immediately.
                    settings.AutoLogoffInactivityTimeInMin = 0;
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        body(app);
                    }
                    finally
                    {
                        // The monitor is suspended before repository access is restored and the
                        // broker disposed, so it does not keep running against them after the body
                        // ends.
                        InactivityEntryPoint.SuspendInactivityMonitor();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
        }
    }
}
