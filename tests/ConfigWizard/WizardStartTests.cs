using System;
using System.Reflection;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    public partial class WizardDomain
    {
        /// <summary>
        /// Starts as ConfigWizardEntryPoint does (Bootstrap, the application, Authentication), then activates the
        /// application as its Run does; the wizard is left after the given time. Returns whether the log-on ran before
        /// the activation and the log-on task's and the tasks runner's results.
        /// </summary>
        public string[] ActivateTheWizard(int exitAfterMs)
        {
            var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
            var application = ServiceProvider.GetObject<ConfigWizardApplication>();
            provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
            var logOn = ServiceProvider.GetObject<ExecutableTask>("ConfigWizardAuthenticationTask");
            var runner = ServiceProvider.GetObject<ExecutableTask>("TasksRunner");
            string logOnResult = "none", runnerResult = "none";
            logOn.Done += (s, e) => logOnResult = e.TaskResult.Succeeded.ToString();
            var done = new ManualResetEvent(false);
            runner.Done += (s, e) => { runnerResult = e.TaskResult.Succeeded.ToString(); done.Set(); };
            Thread.Sleep(500);
            string before = logOnResult;
            var exit = new Timer(_ => ServiceProvider.GetObject<MainViewModel>("MainViewModel").OnExitCommand(), null, exitAfterMs, Timeout.Infinite);
            typeof(System.Windows.Application).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(application, new object[] { EventArgs.Empty });
            done.WaitOne(20000);
            exit.Dispose();
            return new[] { before, logOnResult, runnerResult };
        }
    }

    public class WizardStartTests
    {
        /// <summary>
        /// The wizard's start runs its tasks runner once the application is up: the wiring makes the subscriber when
        /// the Authentication context is pushed, and the silent log-on data is there at the application's activation;
        /// with no server answering, leaving the wizard ends the log-on and the runner unsucceeded.
        /// </summary>
        [Fact]
        public void TheActivatedWizardRunsItsLogOnTasks()
        {
            var domain = WizardDomain.Create(config => config.Replace("key=\"CentralServer\" value=\"127.0.0.1\"", "key=\"CentralServer\" value=\"127.0.0.2\""));

            Assert.Equal(new[] { "none", "False", "False" }, domain.ActivateTheWizard(1500));
        }
    }
}
