using System;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using log4net;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Logs the wizard on at the central server of the setting "CentralServer" without asking: the user its data
    /// provider hands over opens that server's repository service; the result tells why a log-on failed.
    /// </summary>
    public class ConfigWizardClientSilentAuthentifier : IAuthentifier
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigWizardClientSilentAuthentifier));

        public AuthenticationResult AuthenticationResult { get; private set; }

        bool IAuthentifier.Authenticate(IAuthenticationDataProvider authDataProvider, IChangePasswordDataProvider changePasswordDataProvider)
        {
            if (!authDataProvider.CollectAuthenticationData())
            {
                AuthenticationResult = AuthenticationResult.Canceled;
                return false;
            }

            AuthenticationData authenticationData = authDataProvider.AuthenticationData;
            if (authenticationData.Count == 0)
            {
                AuthenticationResult = AuthenticationResult.MissingUserCredentials;
                return false;
            }

            string server = ConfigReader.GetString("CentralServer", null);
            ConfigurationMode.SetIpConnection(server);
            var repositoryService = ObjectRepositoryAccess.RepositoryService;
            repositoryService.SetCredentials(authenticationData[0].UserName, authenticationData[0].Password, server, AuthApplicationType.ConfigWizard);
            bool loggedOn;
            try
            {
                loggedOn = repositoryService.Client.Session.CheckConnection();
            }
            catch (ObjectDisposedException)
            {
                // Under Mono a refused channel takes its channel factory down with it.
                loggedOn = false;
            }

            if (!loggedOn)
            {
                repositoryService.DisposeClient();
                Logger.ErrorFormat("Log-on of '{0}' at {1} refused.", authenticationData[0].UserName, server);
                AuthenticationResult = AuthenticationResult.FailedWrongUserNameOrWrongPassword;
                return false;
            }

            AuthenticationResult = AuthenticationResult.Success;
            return true;
        }
    }
}
