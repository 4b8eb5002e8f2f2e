using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Client.OpClient.UserOptions.Imp;
using Xunit;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>
    /// The operator's options (082) across a restart of the operator client (243): its Bootstrap and Authentication
    /// wiring make the application and, after the log-on, the options' loader, which the application's preferences
    /// file (under LocalApplicationData) feeds at the start and takes in when the application unloads.
    /// </summary>
    public class UserOptionsRestartTests : IDisposable
    {
        private readonly string dataHome = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        private readonly string originalDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public UserOptionsRestartTests()
        {
            Directory.CreateDirectory(dataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", originalDataHome);
            Directory.Delete(dataHome, true);
        }

        /// <summary>A start of the client up to its loaded preferences: the wiring pushed, the log-on's loader made.</summary>
        private static GuiApplication Start()
        {
            string wiring = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "OpClient");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { "file:///" + Path.Combine(wiring, "Bootstrap.xml") });
            provider.PushContext(new[] { "file:///" + Path.Combine(wiring, "Authentication.xml") });
            var application = (GuiApplication)GuiHost.Application;
            ServiceProvider.GetObject<object>("UserOptionsLoader");
            typeof(GuiApplication).GetMethod("ReloadUserPreferences", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(application, null);
            return application;
        }

        /// <summary>What the application's unload does with the preferences.</summary>
        private static void Stop(GuiApplication application) =>
            typeof(GuiApplication).GetMethod("SaveUserPreferencesOnUnload", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(application, new object[] { application.UserPreferences });

        [Fact]
        public void AChangedDwellTimeIsKeptAfterARestart()
        {
            GuiApplication first = Start(), second = null;
            try
            {
                var options = ServiceProvider.GetObject<UserOptions>("UserOptions");
                Assert.Equal(10, options.SequencingDwellTime);
                options.UserPreferences.OfTypeInt()["SequencingDwellTime"] = 25;
                Stop(first);

                second = Start();
                Assert.Equal(25, ServiceProvider.GetObject<IUserOptions>("UserOptions").SequencingDwellTime);
            }
            finally
            {
                foreach (GuiApplication application in new[] { first, second }.Where(a => a != null))
                {
                    Unhook(application);
                }
            }
        }

        /// <summary>Takes away the application's thread exception handler, which would restart it from a later test's window.</summary>
        internal static void Unhook(GuiApplication application) =>
            System.Windows.Forms.Application.ThreadException -= (System.Threading.ThreadExceptionEventHandler)Delegate.CreateDelegate(
                typeof(System.Threading.ThreadExceptionEventHandler), application, typeof(GuiApplication).GetMethod("OnThreadException", BindingFlags.Instance | BindingFlags.NonPublic));
    }
}
