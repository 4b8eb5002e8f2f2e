using System;
using System.IO;
using System.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.Pages.UserAccounts;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    public partial class WizardDomain
    {
        /// <summary>
        /// Logs the wizard on with its wired log-on task (user of the settings), runs its page managing task, adds a
        /// user in the first group the user accounts page shows, and runs the ComponentWiring's ConfigurationSaveTask.
        /// Returns the log-on's result and the save's success.
        /// </summary>
        public string SaveAUserAddedOnTheUserAccountsPage(string logOn, string fullName)
        {
            new System.Windows.Application();
            string loggedOn = RunWiredTask("ConfigWizardAuthenticationTask", 20000);
            ServiceProvider.GetObject<ExecutableTask>("ManageWizardPagesTask").Run();
            var page = ServiceProvider.GetObject<UserAccountsViewModel>("UserAccountsViewModel");
            page.SelectedObject = page.UserGroupRoots.Single().UserGroups.First();
            page.AddUserCommand.Execute(null);
            var dialog = (AddNewUserViewModel)page.PopUpDialog;
            dialog.LogOn = logOn;
            dialog.FullName = fullName;
            dialog.Accept.Execute(null);
            var save = ServiceProvider.GetObject<ExecutableTask>("ConfigurationSaveTask");
            bool saved = false;
            save.Done += (s, e) => saved = e.TaskResult.Succeeded;
            save.Run();
            return loggedOn + " " + saved;
        }
    }

    /// <summary>P1's side on a configuration holding the repository's packages (as P1's installation installs them).</summary>
    public class RepositoryServer : FileTransferServer
    {
        public void InstallPackages()
        {
            ObjectRepositoryAccess.InstallPackages();
            ObjectRepositoryAccess.Commit();
        }
    }

    public class ConfigurationSaveTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cw134s_" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The configuration save of the wizard's ComponentWiring commits, on the central server the wizard logged on
        /// to, a user added on the user accounts page: P1's configuration file holds it once P1 has stopped.
        /// </summary>
        [Fact]
        public void TheSaveTaskCommitsAUserAddedOnTheUserAccountsPageIntoP1sConfiguration()
        {
            string database = Path.Combine(dir, "elements.gartevo");
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(dir, "p1.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config"))
                .Replace("<add key=\"Database\" value=\"elements.gartevo\" />", "<add key=\"Database\" value=\"" + database + "\" />"));
            AppDomain p1 = AppDomain.CreateDomain("P1-Repository", null, new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = config });
            var server = (RepositoryServer)p1.CreateInstanceAndUnwrap(typeof(RepositoryServer).Assembly.FullName, typeof(RepositoryServer).FullName);
            string result;
            server.Start(database, "UserAuthenticationService;ServiceBouncerService;RepositoryServiceHost");
            try
            {
                server.InstallPackages();
                result = WizardDomain.Create(c => c
                    .Replace("key=\"ConfigWizardUserName\" value=\"admin\"", "key=\"ConfigWizardUserName\" value=\"anna\"")
                    .Replace("key=\"ConfigWizardPassword\" value=\"\"", "key=\"ConfigWizardPassword\" value=\"" + Authentication.UserMaker.Password + "\""))
                    .SaveAUserAddedOnTheUserAccountsPage("walter", "Walter Wizard");
            }
            finally
            {
                server.Stop();
                AppDomain.Unload(p1);
            }

            Assert.Equal("True/Succeeded True", result);
            Assert.Contains("Walter Wizard", WizardDomain.Create(c => c).FullNames(database));
        }
    }
}
