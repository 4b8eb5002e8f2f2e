using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.ConfigWizard.LicenseWizard.Pages.LicenseActivation;
using Xunit;
using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;

namespace Ixdalin.Tests.ConfigWizard
{
    /// <summary>
    /// A task that notes its run and ends with the given success.
    /// </summary>
    public class NotingTask : ExecutableTask
    {
        private readonly List<string> runs;
        private readonly bool succeeds;

        public NotingTask(List<string> runs, string name, bool succeeds)
        {
            this.runs = runs;
            Name = name;
            this.succeeds = succeeds;
        }

        public string Name { get; }

        protected override void RunImpl()
        {
            runs.Add(Name);
            RaiseDone(succeeds);
        }
    }

    /// <summary>
    /// A page manager that notes that the wizard made it manage its page.
    /// </summary>
    public class NotingPageManager : IPageManager
    {
        public static int Managed;

        public void ManagePage()
        {
            Managed++;
        }
    }

    /// <summary>
    /// Runs a scenario in an application domain that reads the Config Wizard's settings (133's exe.config), changed as
    /// the scenario needs, so that its wiring contexts are those the program pushes.
    /// </summary>
    public partial class WizardDomain : MarshalByRefObject
    {
        public static WizardDomain Create(Func<string, string> changeConfig)
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(Path.GetTempPath(), "cw133_" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, changeConfig(File.ReadAllText(Path.Combine(baseDirectory, "ConfigWizard", "ConfigWizardApp.exe.config"))));
            var setup = new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = config };
            AppDomain domain = AppDomain.CreateDomain("ConfigWizard", null, setup);
            return (WizardDomain)domain.CreateInstanceAndUnwrap(typeof(WizardDomain).Assembly.FullName, typeof(WizardDomain).FullName);
        }

        /// <summary>
        /// Pushes the Bootstrap and Authentication contexts as ConfigWizardEntryPoint does and runs the named task;
        /// the wizard's exit is chosen after the given time. Returns the task's result as "succeeded/result".
        /// </summary>
        public string RunWiredTask(string taskId, int exitAfterMs)
        {
            var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
            provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
            var task = ServiceProvider.GetObject<ExecutableTask>(taskId);
            BaseTaskResult result = null;
            task.Done += (s, e) => result = e.TaskResult;
            var exit = new Timer(_ => ServiceProvider.GetObject<MainViewModel>("MainViewModel").OnExitCommand(), null, exitAfterMs, Timeout.Infinite);
            task.Run();
            exit.Dispose();
            var enumResult = result as EnumDrivenTaskResult<AuthenticationResult>;
            return result.Succeeded + "/" + (enumResult != null ? enumResult.TaskState.ToString() : string.Empty);
        }

        /// <summary>
        /// Runs the page managing task on the wizard's own ComponentWiring, then opens the licence activation page
        /// (its Reset, as before it is shown) and enters an activation key. Returns the page's computer signature, the
        /// machine's token in hex and the key the wizard's model then holds.
        /// </summary>
        public string[] OpenLicenseActivationPage(string key)
        {
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            new ManageWizardPagesTask().Run();
            var page = ServiceProvider.GetObject<LicenseActivationViewModel>("LicenseActivationViewModel");
            page.Reset();
            page.LicenseActivationKey = key;
            string token = BitConverter.ToString(Ixdalin.Vms.TokenProvider.TokenProvider.Instance.GetToken()).Replace("-", " ") + " ";
            return new[] { page.ComputerSignature, token, ServiceProvider.GetObject<MainModel>("MainModel").CurrentLicenses.LicenseActivationKey };
        }

        public int RunPageManagers()
        {
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            bool succeeded = false;
            var task = new ManageWizardPagesTask();
            task.Done += (s, e) => succeeded = e.TaskResult.Succeeded;
            task.Run();
            return succeeded ? NotingPageManager.Managed : -1;
        }
    }

    public class ConfigWizardTaskTests
    {
        /// <summary>
        /// The tasks runner (which the wizard runs once its log-on data is there) runs its tasks one after the other;
        /// the first failing one ends the run with its own result, and the tasks after it do not run.
        /// </summary>
        [Fact]
        public void TasksRunInTurnAndTheFirstFailingOneEndsTheRun()
        {
            var runs = new List<string>();
            var failing = new NotingTask(runs, "log-on", false);
            var runner = new ExecutableTasksSequentialRunner(new[] { new NotingTask(runs, "server", true), failing, new NotingTask(runs, "pages", true) });
            TaskDoneEventArgs done = null;
            runner.Done += (s, e) => done = e;

            runner.Run();

            Assert.Equal(new[] { "server", "log-on" }, runs);
            Assert.False(done.TaskResult.Succeeded);
            Assert.Equal(typeof(NotingTask).FullName, done.TaskResult.TaskType);
        }

        [Fact]
        public void AllTasksSucceedingMakeTheRunSucceed()
        {
            var runs = new List<string>();
            var runner = new ExecutableTasksSequentialRunner(new[] { new NotingTask(runs, "server", true), new NotingTask(runs, "pages", true) });
            BaseTaskResult result = null;
            runner.Done += (s, e) => result = e.TaskResult;

            runner.Run();

            Assert.Equal(new[] { "server", "pages" }, runs);
            Assert.True(result.Succeeded);
        }

        /// <summary>
        /// The wizard's log-on task as its Authentication wiring makes it waits for the central server of its setting;
        /// while no server answers there and the user exits the wizard, the log-on ends unsucceeded as cancelled.
        /// </summary>
        [Fact]
        public void TheLogOnWaitsForTheCentralServerAndEndsCancelledWhenTheWizardIsLeft()
        {
            // No server listens on this loopback address (P1 listens on 127.0.0.1 only).
            var domain = WizardDomain.Create(config => config.Replace("key=\"CentralServer\" value=\"127.0.0.1\"", "key=\"CentralServer\" value=\"127.0.0.2\""));

            string result = domain.RunWiredTask("ConfigWizardAuthenticationTask", 1500);

            Assert.Equal("False/Canceled", result);
        }

        /// <summary>
        /// The page managing task pushes the wizard's ComponentWiring context and has each page manager its managers
        /// provider hands out manage its page.
        /// </summary>
        [Fact]
        public void ThePageManagingTaskRunsThePageManagersOfTheComponentWiring()
        {
            string wiring = Path.Combine(Path.GetTempPath(), "cw133_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(wiring, "<objects>"
                + "<object id=\"CmdLineArgsDrivenManagersProvider\" type=\"Ixdalin.Vms.ConfigWizard.ConfigWizardApp.CmdLineArgsDrivenManagersProvider, Ixdalin.Vms.ConfigWizard.ConfigWizardApp\"><constructor-arg value=\"First;Second\" /></object>"
                + "<object id=\"First\" type=\"" + typeof(NotingPageManager).AssemblyQualifiedName + "\" />"
                + "<object id=\"Second\" type=\"" + typeof(NotingPageManager).AssemblyQualifiedName + "\" />"
                + "</objects>");
            var domain = WizardDomain.Create(config => config.Replace("Wiring\\ConfigWizard\\ComponentWiring.xml", wiring));

            Assert.Equal(2, domain.RunPageManagers());
        }
    
        /// <summary>
        /// The licence activation page, as the wizard's ComponentWiring makes and manages it, shows this computer's
        /// signature (its token, byte by byte in hex) and keeps the activation key entered in the wizard's model.
        /// </summary>
        [Fact]
        public void TheLicenseActivationPageShowsTheComputerSignatureAndKeepsTheKey()
        {
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.OpenLicenseActivationPage("KEY-1");

            Assert.Equal(shown[1], shown[0]);
            Assert.Equal("KEY-1", shown[2]);
        }
    }
}
