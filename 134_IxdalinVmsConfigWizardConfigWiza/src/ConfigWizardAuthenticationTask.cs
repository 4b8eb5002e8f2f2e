/*
 * Authenticates the Config Wizard user through the silent authentifier and, on success, passes the
 * entered credentials to the rest of the application. RunImpl calls Authenticate and then
 * Authenticated. Authenticated writes the first authentication entry into
 * ConfigWizardCentralServerProxyInfo and into the repository service, both aimed at
 * ConfigurationMode.RemoteIp. Each run raises one Done, carrying the authentifier's
 * AuthenticationResult, or Fail if anything throws.
 */
using System;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using log4net;
using ObjectRepository.Vms;
using ObjectRepository.Vms.Wcf;
using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Represents a ConfigWizard authentication task.
    /// </summary>
    public class ConfigWizardAuthenticationTask : ExecutableTask
    {
        private readonly ConfigWizardClientSilentAuthentifier authentifier;
        private readonly IAuthenticationDataProvider authenticationDataProvider;
        private readonly ICentralServerProxyInfo centralServerProxyInfo;
        private readonly ILog logger = LogManager.GetLogger(typeof (ConfigWizardAuthenticationTask));

        /// <summary>
        /// Creates a new instance of ConfigWizardAuthenticationTask with given 
        /// authentifier, authenticationDataProvider and centralServerProxyInfo.
        /// </summary>
        /// <param name="authentifier">The authentifier.</param>
        /// <param name="authenticationDataProvider">A system authentication data provider.</param>
        /// <param name="centralServerProxyInfo">Central server proxy info</param>
        public ConfigWizardAuthenticationTask(ConfigWizardClientSilentAuthentifier authentifier,
                                              IAuthenticationDataProvider authenticationDataProvider,
                                              ICentralServerProxyInfo centralServerProxyInfo)
        {
            if (authentifier == null)
            {
                throw new ArgumentNullException("authentifier");
            }
            if (authenticationDataProvider == null)
            {
                throw new ArgumentNullException("authenticationDataProvider");
            }
            if (centralServerProxyInfo == null)
            {
                throw new ArgumentNullException("centralServerProxyInfo");
            }

            this.authentifier = authentifier;
            this.authenticationDataProvider = authenticationDataProvider;
            this.centralServerProxyInfo = centralServerProxyInfo;
        }

        private bool Authenticate()
        {
            // Calls through the IAuthentifier interface with a null second argument; the
            // credentials themselves come from authenticationDataProvider.
            return ((IAuthentifier)authentifier).Authenticate(authenticationDataProvider, null);
        }

        private void Authenticated()
        {
            // Only the ConfigWizardCentralServerProxyInfo implementation is updated. Any other
            // ICentralServerProxyInfo skips all credential setup while the run still reports
            // success.
            var centralServerProxyInfo = this.centralServerProxyInfo as ConfigWizardCentralServerProxyInfo;

            if (centralServerProxyInfo != null)
            {
                AuthenticationData authenticationData = authenticationDataProvider.AuthenticationData;

                // Empty data throws even though Authenticate has already returned true. RunImpl
                // catches this and reports failure with AuthenticationResult.Fail.
                if (authenticationData.Count == 0)
                {
                    throw new ArgumentException("The provided authentication data is empty.");
                }

                //Hard code the server name, as only can config the local server
                centralServerProxyInfo.ServerName = ConfigurationMode.RemoteIp;

                // Only the first entry is used. ConfigWizardActivationTask later reads the user
                // name from these credentials.
                centralServerProxyInfo.Credentials = new PasswordUserCredentials(authenticationData[0].UserName,
                                                                                 authenticationData[0].Password);

                var loginName = authenticationData[0].UserName;
                var password = authenticationData[0].Password;

                //Hard code the server name, as only can config the local server
                var targetServer = ConfigurationMode.RemoteIp;

                // Gives the repository service the same user, password and target, tagged as a
                // ConfigWizard application.
                ObjectRepositoryAccess.RepositoryService.SetCredentials(loginName, password, targetServer, Vms.Core.AuthApplicationType.ConfigWizard);
            }
        }

        /// <summary>
        /// Authenticates current user. Raises Done event. Uses result of the authentication as a parameter of the event.
        /// If an error occurred when authenticating then raises Done(false).
        /// </summary>
        protected override void RunImpl()
        {
            try
            {
                bool authenticated = Authenticate();

                if (authenticated)
                {
                    // Credentials are passed on only after a positive result. A false result
                    // leaves the proxy info and the repository untouched.
                    Authenticated();
                }

                logger.DebugFormat("Config Wizard authenticated: {0}.", authenticated);
                // The enum result is read from the authentifier after Authenticate has run.
                RaiseDone(new EnumDrivenTaskResult<AuthenticationResult>(this, authenticated, authentifier.AuthenticationResult));
            }
            catch (Exception exception)
            {
                logger.Error("ConfigWizard authentication error!", exception);
                // Any exception, including one thrown by Authenticated, replaces the
                // authentifier's own result with Fail.
                RaiseDone(new EnumDrivenTaskResult<AuthenticationResult>(this, false, AuthenticationResult.Fail));
            }
        }
    }
}
