/*
 * Authenticates by delegation: it opens a WCF channel to a remote authentication service using the
 * caller's own credentials, and the open decides the result. On success the channel is asked for
 * the session's group, profile and flag data and then closed. Any exception is logged with the
 * time spent, and the channel is aborted. No session id is produced here.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using log4net;
using AuthenticationResult = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationResult;
using AuthenticationMode = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode;
using AuthApplicationType = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthApplicationType;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    [ComVisible(false)]
    public class UserPasswordValidatorThroughDelegation : UserPasswordValidator
    {
        #region Constants & Statics

        /// <summary>
        /// Endpoint configuration name passed to the channel factory.
        /// </summary>
        private const string AuthenticationServiceEndPointName = "AuthenticationServiceClientEndPoint";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserPasswordValidatorThroughDelegation));

        #endregion Constants & Statics

        #region Constructors

        public UserPasswordValidatorThroughDelegation()
        {
        }

        #endregion Constructors

        #region Methods

        protected override AuthenticationResult Authenticate(
            AuthenticationMode authenticationMode,
            UserCredentials userCredentials,
            AuthApplicationType authApplicationType, 
            out string sessionId,
            out Guid firstUserGroupId,
            out Guid permissionGroupId,
            out Guid userProfileId,
            out bool isLdapUser, 
            out bool isAdminUser)
        {
            // Every output is preset so the early returns and the exception path all leave defined
            // values; sessionId stays empty in every case.
            sessionId = string.Empty;
            firstUserGroupId = Guid.Empty;
            permissionGroupId = Guid.Empty;
            userProfileId = Guid.Empty;
            isLdapUser = false;
            isAdminUser = false;

            // Stays UnknownFail if anything throws before the authentication result is known.
            var authenticationResult = AuthenticationResult.UnknownFail;
            ICommunicationObject communicationObject = null;

            // Missing credentials or an empty login name fail without contacting the remote
            // service.
            if (userCredentials == null)
            {
                Logger.Error("Authenticate was called with null-reference for argument userCredentials!");
                return AuthenticationResult.Fail;
            }

            if (string.IsNullOrEmpty(userCredentials.UserName))
            {
                Logger.Error("Authenticate was called with argument userCredentials that contains an empty LoginName!");
                return AuthenticationResult.Fail;
            }

            Logger.InfoFormat("(user: \"{0}\", Mode: {1}, ApplicationType: {2}) - starting authentication", userCredentials.UserName, authenticationMode, authApplicationType);
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            var timeSpent = TimeSpan.Zero;

            // The using block disposes the factory on every path, including after an exception.
            using (var cfAuthenticationService = new ConfigurableChannelFactory<IAuthenticationService>(AuthenticationServiceEndPointName))
            {
                try
                {
                    // Set on the factory before CreateChannel, so the channel is created with the
                    // caller's converted credentials.
                    cfAuthenticationService.SetClientCredentials(authApplicationType, userCredentials.ConvertToWcf());
                    var serviceClient = cfAuthenticationService.CreateChannel();
                    communicationObject = serviceClient.GetCommunicationObject();

                    // The helper is given the channel and an action that opens it, and returns the
                    // authentication result.
                    authenticationResult = ClientCredentialsHelper.Authenticate(communicationObject, () => communicationObject.Open());
                    // Stopping here lets the catch block tell a failure up to this point, while
                    // the stopwatch is still running, from a later one.
                    stopwatch.Stop();
                    timeSpent = stopwatch.Elapsed;
                    Logger.InfoFormat("(user: \"{0}\", Mode: {1}, ApplicationType: {2}) - authentication-result: {3}; authentication took {4}.", userCredentials.UserName, authenticationMode, authApplicationType, authenticationResult, timeSpent);

                    if (authenticationResult == AuthenticationResult.Success)
                    {
                        // Stays UnknownFail if reading the session info throws.
                        authenticationResult = AuthenticationResult.UnknownFail;
                        // Read from the service over the same opened channel.
                        var authenticatedSessionInfo = serviceClient.GetAuthenticatedSessionInfo();
                        firstUserGroupId = authenticatedSessionInfo.FirstUserGroupId;
                        permissionGroupId = authenticatedSessionInfo.PermissionGroupId;
                        userProfileId = authenticatedSessionInfo.UserProfileId;
                        isLdapUser = authenticatedSessionInfo.IsLdapUser;
                        isAdminUser = authenticatedSessionInfo.IsAdminUser;
                        authenticationResult = AuthenticationResult.Success;

                        // The channel is closed only on the success path.
                        communicationObject.Close();
                    }
                }
                catch (Exception ex)
                {
                    string errorMessage;
                    // A running stopwatch means the failure came during or before the open;
                    // otherwise it came later and is reported as a session info failure.
                    if (stopwatch.IsRunning)
                    {
                        stopwatch.Stop();
                        timeSpent = stopwatch.Elapsed;
                        errorMessage = $"(user: \"{userCredentials.UserName}\", Mode: {authenticationMode}, ApplicationType: {authApplicationType}) - authentication failed after a timespan of {timeSpent} with {ex.GetType().Name} - {ex.Message}";
                    }
                    else
                    {
                        errorMessage = $"(user: \"{userCredentials.UserName}\", Mode: {authenticationMode}, ApplicationType: {authApplicationType}) - GetAuthenticationSessionInfo() failed with {ex.GetType().Name} - {ex.Message}";
                    }
                    // The exception and its stack trace are attached only when debug logging is
                    // on.
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.Warn(errorMessage, ex);
                    }
                    else
                    {
                        Logger.Warn(errorMessage);
                    }
                    // Abort is used instead of Close after an error; communicationObject is null
                    // when the failure came before the channel existed.
                    communicationObject?.Abort();
                }
            }

            // Success only when both the open and the session info read went through.
            return authenticationResult;
        }

        #endregion Methods
    }
}
