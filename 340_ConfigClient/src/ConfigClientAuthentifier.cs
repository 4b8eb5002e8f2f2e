using System;
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using Ixdalin.HostApplication.Api.Support;
using Ixdalin.Vms.Client.Shared.Authentication;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using log4net;
using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;
using ChangePasswordResult = Ixdalin.Vms.Core.ChangePasswordResult;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// The configuration client's log-on through its dialogs (087's): each OK of the log-on dialog checks the user's
    /// credentials at the central server's authentication service (endpoint "AuthenticationServiceClientEndPoint", as
    /// 087 names it) and, once they pass, logs on (logOn, as the silent mode does). A password the server says must be
    /// changed opens the change-password dialog first (OnChangePasswordDataAvailable); its new password then logs on. A
    /// refusal is shown in the log-on dialog, which stays open for another try.
    /// </summary>
    internal class ConfigClientAuthentifier : IAuthentifier, IProgressIncrementer
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigClientAuthentifier));
        private readonly string server;
        private readonly Func<string, string, bool> logOn;

        internal ConfigClientAuthentifier(string server, Func<string, string, bool> logOn)
        {
            this.server = server;
            this.logOn = logOn;
        }

        /// <summary>
        /// The configuration is downloaded after the log-on dialog has closed, so the dialog is told of no progress.
        /// </summary>
        public event EventHandler<ProgressEventArgs> IncrementProgress;

        bool IAuthentifier.Authenticate(IAuthenticationDataProvider authDataProvider, IChangePasswordDataProvider changePasswordDataProvider)
        {
            authDataProvider.AuthenticationDataAvailable += (sender, e) =>
            {
                NetworkCredential credential = authDataProvider.AuthenticationData[0];
                string password = credential.Password;
                AuthenticationResult result = CheckCredentials(credential.UserName, password);
                if (result == AuthenticationResult.FailedUserMustChangePassword)
                {
                    changePasswordDataProvider.UserName = credential.UserName;
                    if (changePasswordDataProvider.CollectChangePasswordData())
                    {
                        password = changePasswordDataProvider.NewPassword;
                        result = AuthenticationResult.Success;
                    }
                }

                if (result == AuthenticationResult.Success && !logOn(credential.UserName, password))
                {
                    result = AuthenticationResult.FailedWrongUserNameOrWrongPassword;
                }

                e.Cancel = result != AuthenticationResult.Success;
                if (e.Cancel)
                {
                    Logger.ErrorFormat("Log-on of '{0}' at {1} refused: {2}.", credential.UserName, server, result);
                    AuthenticationStatusToDataProvider.SetStatus(authDataProvider, result);
                }
                else
                {
                    authDataProvider.StoreAuthenticationData();
                }
            };
            return authDataProvider.CollectAuthenticationData();
        }

        /// <summary>
        /// The change-password dialog's OK: the server changes the password through its change-password service
        /// (endpoint "ChangePasswordService", without a logon: the log-on was refused). A refusal is shown in the dialog,
        /// which stays open.
        /// </summary>
        internal void OnChangePasswordDataAvailable(object sender, CancelEventArgs e)
        {
            var dialog = (ChangePasswordDuringLogonForm)sender;
            ChangePasswordResult result;
            try
            {
                using (var client = WcfClientFactory.CreateWcfClient<IChangePasswordService>("ChangePasswordService", server))
                {
                    result = ChangePasswordResultHelper.ConvertToCoreChangePasswordResult(client.Session.CallOperation(s => s.ChangePassword(dialog.UserName, dialog.OldPassword, dialog.NewPassword)));
                }
            }
            catch (Exception exception) when (exception is CommunicationException || exception is TimeoutException)
            {
                result = ChangePasswordResult.CoreServerNotAvailable;
            }

            Logger.InfoFormat("Change of the password of '{0}': {1}.", dialog.UserName, result);
            e.Cancel = result != ChangePasswordResult.Success;
            if (e.Cancel)
            {
                ChangePasswordStatusToErrorNotifier.SendStatusToNotifier(result, dialog);
            }
        }

        /// <summary>
        /// Opening a channel of the authentication service with the credentials is the check: the server's answer in
        /// the log-on dialog's terms.
        /// </summary>
        private AuthenticationResult CheckCredentials(string userName, string password)
        {
            var factory = WcfClientFactory.CreateServerChannelFactory<IAuthenticationService>("AuthenticationServiceClientEndPoint", server, null);
            factory.SetClientCredentials(AuthenticationTypeConverter.Convert(Core.AuthApplicationType.ManagementClient),
                                         AuthenticationTypeConverter.GetSingleUserCredentials(userName, password));
            try
            {
                ICommunicationObject channel = factory.CreateChannel().GetCommunicationObject();
                switch (ClientCredentialsHelper.Authenticate(channel, channel.Open))
                {
                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationResult.Success:
                        return AuthenticationResult.Success;
                    case Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationResult.UserMustChangePassword:
                        return AuthenticationResult.FailedUserMustChangePassword;
                    default:
                        return AuthenticationResult.FailedWrongUserNameOrWrongPassword;
                }
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException)
            {
                return AuthenticationResult.FailedConnectionProblem;
            }
            finally
            {
                factory.Abort();
            }
        }
    }
}
