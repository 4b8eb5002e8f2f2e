/*
 * Logs the wizard on twice against a server started in an application domain of its own, first
 * with the configured user's password and then with a wrong one. The test writes that domain's
 * configuration file into a per-test directory and points its database at a file there. LogOn
 * rewrites the wizard's configured user name and password before running the wired authentication
 * task.
 */
using System;
using System.IO;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    /// <summary>
    /// The wizard's log-on task as its Authentication wiring makes it, against P1 (in an application domain of its own)
    /// whose configuration holds the user anna.
    /// </summary>
    public class WizardLogOnTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own directory, which
        /// Dispose removes together with its contents.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cw134l_" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static string LogOn(string user, string password)
        {
            // Each Replace matches only the exact default entries, admin as user name and an empty
            // password. If the configuration text differs, the wizard keeps its own values.
            var domain = WizardDomain.Create(config => config
                .Replace("key=\"ConfigWizardUserName\" value=\"admin\"", "key=\"ConfigWizardUserName\" value=\"" + user + "\"")
                .Replace("key=\"ConfigWizardPassword\" value=\"\"", "key=\"ConfigWizardPassword\" value=\"" + password + "\""));
            // Returns the task's outcome as succeeded and state, for example
            // False/FailedWrongUserNameOrWrongPassword.
            return domain.RunWiredTask("ConfigWizardAuthenticationTask", 20000);
        }

        [Fact]
        public void TheUserOfTheConfigurationLogsOnAndAWrongPasswordIsRefused()
        {
            string database = Path.Combine(dir, "elements.gartevo");
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(dir, "p1.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(baseDirectory, "WcfServices", "ShimWrapper.Managed.exe.config"))
                .Replace("<add key=\"Database\" value=\"elements.gartevo\" />", "<add key=\"Database\" value=\"" + database + "\" />"));
            AppDomain p1 = AppDomain.CreateDomain("P1-LogOn", null, new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = config });
            // The server object lives in the new domain, and calls through this reference cross
            // into it.
            var server = (FileTransferServer)p1.CreateInstanceAndUnwrap(typeof(FileTransferServer).Assembly.FullName, typeof(FileTransferServer).FullName);
            string[] results;
            // The service names are passed as one semicolon-separated string.
            server.Start(database, "UserAuthenticationService;ServiceBouncerService;RepositoryServiceHost");
            try
            {
                results = new[] { LogOn("anna", Authentication.UserMaker.Password), LogOn("anna", "wrong") };
            }
            finally
            {
                // Stopping the server before unloading its domain ends the services even when a
                // log-on throws.
                server.Stop();
                AppDomain.Unload(p1);
            }

            Assert.Equal(new[] { "True/Succeeded", "False/FailedWrongUserNameOrWrongPassword" }, results);
        }
    }
}
