/*
 * Opens a WCF channel before the first call and remembers that it is authenticated, so later calls
 * skip the open. The sync and async prepare paths both work the same way: they open the channel
 * and mark it authenticated on success. On a MessageSecurityException they abort the channel and
 * turn the server's authentication result into an exception. A rejected password sets a flag that
 * makes further prepare calls throw without contacting the server, except on remote-user-group
 * channels. Closing or faulting the channel resets the state, so the next call goes through
 * opening again.
 */
using System;
using System.ServiceModel.Security;
using System.Security.Authentication;
using System.Threading.Tasks;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using log4net;
using AuthenticationService = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    internal class AuthenticatedWcfSession<TWcfContract> : WcfSession<TWcfContract>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WcfSession<TWcfContract>));

        /// <summary>
        /// True when the client's credentials are remote-user-group credentials; such channels are
        /// exempt from the rejected-credentials block.
        /// </summary>
        private readonly bool isRemoteUserGroupChannel;
        /// <summary>
        /// Set when the server answers InvalidCredentials and cleared only by a successful open.
        /// While set, CheckPreconditionsForAuthentication throws first, so on other channels that
        /// open is never reached again.
        /// </summary>
        private bool hasInvalidUserCredentials;
        private AuthenticationState authenticationState = AuthenticationState.NotAuthenticated;

        private enum AuthenticationState
        {
            NotAuthenticated,
            Authenticated
        }

        public AuthenticatedWcfSession(IWcfSessionOwner parent, TWcfContract channel, bool isRemoteUserGroupChannel, string containingClientDebugName, TraceAccumulator traceAccumulator)
            : base(parent, channel, containingClientDebugName, traceAccumulator)
        {
            this.isRemoteUserGroupChannel = isRemoteUserGroupChannel;
        }

        protected override void ChannelClosed(object sender, EventArgs e)
        {
            base.ChannelClosed(sender, e);
            // Reset after the base handler, so the next prepare call takes the
            // open-and-authenticate path instead of returning early.
            authenticationState = AuthenticationState.NotAuthenticated;
        }

        protected override void ChannelFaulted(object sender, EventArgs e)
        {
            base.ChannelFaulted(sender, e);
            authenticationState = AuthenticationState.NotAuthenticated;
        }

        /// <summary>
        /// Runs the full prepare path, so it also authenticates a channel that is not yet
        /// authenticated. Any exception, including the credential exceptions thrown below, becomes
        /// false.
        /// </summary>
        public override bool CheckConnection()
        {
            try
            {
                var callLogPrefix = new CallLogPrefix(LogId, "CheckConnection");
                PrepareSyncCall(callLogPrefix);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void PrepareSyncCall(CallLogPrefix logPrefix)
        {
            base.PrepareSyncCall(logPrefix);
            if (authenticationState == AuthenticationState.Authenticated)
            {
                return;
            }

            // Throws before opening when earlier credentials were rejected, so no new attempt
            // reaches the server.
            CheckPreconditionsForAuthentication(logPrefix);

            var communicationObject = ContractCommunicationObject;
            try
            {
                // The open carries the security handshake, so a credential rejection surfaces here
                // as MessageSecurityException.
                communicationObject.Open();

                authenticationState = AuthenticationState.Authenticated;
                hasInvalidUserCredentials = false;
            }
            catch (MessageSecurityException e)
            {
                // Aborted before the result is examined, so the channel is torn down on every
                // branch below.
                communicationObject.Abort();

                // InvalidCredentials sets the flag and throws InvalidCredentialException.
                // AccessDenied rethrows the original exception. Any other result throws
                // AuthenticationException with the original as inner exception. For example,
                // AccountLocked gives the message "PrepareSyncCall: server replied AccountLocked".
                var authenticationResult = ClientCredentialsHelper.GetAuthenticationResult(e);
                switch (authenticationResult)
                {
                    case AuthenticationService.AuthenticationResult.InvalidCredentials:
                        Logger.Debug(logPrefix + "PrepareSyncCall: server replied InvalidUserCredentials; setting credentialProvider.HasInvalidUserCredentials = true");
                        hasInvalidUserCredentials = true;
                        throw new InvalidCredentialException("PrepareSyncCall: server replied InvalidUserCredentials; setting credentialProvider.HasInvalidUserCredentials = true", e);
                    case AuthenticationService.AuthenticationResult.AccessDenied:
                        // Leaves the switch so that the bare throw below rethrows the original
                        // MessageSecurityException with its stack trace.
                        break;
                    default:
                        string message1 = "PrepareSyncCall: server replied " + authenticationResult;
                        Logger.Debug(logPrefix + message1);
                        throw new AuthenticationException(message1, e);
                }

                string message = "PrepareSyncCall: catched MessageSecurityException: " + e.Message;
                Logger.Debug(logPrefix + message);
                throw;
            }
        }

        protected override async Task PrepareSyncCallAsync(CallLogPrefix logPrefix)
        {
            await base.PrepareSyncCallAsync(logPrefix);
            if (authenticationState == AuthenticationState.Authenticated)
            {
                return;
            }

            CheckPreconditionsForAuthentication(logPrefix);

            var communicationObject = ContractCommunicationObject;
            try
            {
                // The begin/end open pair is wrapped as a task. The BeginOpen callback does
                // nothing, because FromAsync calls EndOpen itself, and EndOpen rethrows an open
                // failure into the catch below.
                await Task.Factory.FromAsync(
                    communicationObject.BeginOpen(ar => { }, null),
                    communicationObject.EndOpen);

                authenticationState = AuthenticationState.Authenticated;
                hasInvalidUserCredentials = false;
            }
            catch (MessageSecurityException e)
            {
                communicationObject.Abort();

                var authenticationResult = ClientCredentialsHelper.GetAuthenticationResult(e);
                switch (authenticationResult)
                {
                    case AuthenticationService.AuthenticationResult.InvalidCredentials:
                        Logger.Debug(logPrefix + "PrepareSyncCall: server replied InvalidUserCredentials; setting credentialProvider.HasInvalidUserCredentials = true");
                        hasInvalidUserCredentials = true;
                        throw new InvalidCredentialException("PrepareSyncCall: server replied InvalidUserCredentials; setting credentialProvider.HasInvalidUserCredentials = true", e);
                    case AuthenticationService.AuthenticationResult.AccessDenied:
                        break;
                    default:
                        string message1 = "PrepareSyncCall: server replied " + authenticationResult;
                        Logger.Debug(logPrefix + message1);
                        throw new AuthenticationException(message1, e);
                }

                string message = "PrepareSyncCall: caught MessageSecurityException: " + e.Message;
                Logger.Debug(logPrefix + message);
                throw;
            }
        }

        private void CheckPreconditionsForAuthentication(CallLogPrefix logPrefix)
        {
            // After too many authentication-attempts with wrong password LDAP-server disables the LDAP account.
            // In order to prevent this, the client must not try again with the same wrong password.
            // So there is a precondition for authentication: credentialProvider.HasInvalidUserCredentials must be false
            if (isRemoteUserGroupChannel || !hasInvalidUserCredentials)
            {
                // Remote-user-group channels may retry after a rejection; other channels pass only
                // while no rejection has been recorded.
                return;
            }

            string message = logPrefix + "PrepareSyncCall: credentialProvider.HasInvalidUserCredentials is true ==> precondition for authentication is not fulfilled! " +
                                 "(This precondition prevents that the LDAP-server disables the LDAP account after too many authentication-attempts with wrong password.)";
            Logger.Debug(message);
            // Thrown without contacting the server; the prepare methods let it propagate, and
            // CheckConnection turns it into false.
            throw new InvalidCredentialException(message);
        }
    }
}
