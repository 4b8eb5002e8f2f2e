using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    /// <summary>
    /// The wizard's log-on task as its Authentication wiring makes it, against a running central server (P1) that
    /// holds the user anna with the password Secret-1 (run under flock /tmp/p1.lock with P1 started).
    /// </summary>
    public class WizardLogOnTests
    {
        private static string LogOn(string user, string password)
        {
            var domain = WizardDomain.Create(config => config
                .Replace("key=\"ConfigWizardUserName\" value=\"admin\"", "key=\"ConfigWizardUserName\" value=\"" + user + "\"")
                .Replace("key=\"ConfigWizardPassword\" value=\"\"", "key=\"ConfigWizardPassword\" value=\"" + password + "\""));
            return domain.RunWiredTask("ConfigWizardAuthenticationTask", 20000);
        }

        [Fact(Skip = "needs P1 running with user anna / Secret-1 (flock /tmp/p1.lock); CI starts no P1")]
        public void TheUserOfTheConfigurationLogsOnAndAWrongPasswordIsRefused()
        {
            Assert.Equal(new[] { "True/Succeeded", "False/FailedWrongUserNameOrWrongPassword" }, new[] { LogOn("anna", "Secret-1"), LogOn("anna", "wrong") });
        }
    }
}
