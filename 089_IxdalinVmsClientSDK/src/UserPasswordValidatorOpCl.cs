/*
 * Checks user-name and password credentials for the client SDK's WCF service. ValidateWithResult
 * parses the formatted user name and password, accepts only explicit mode with the remote
 * application type, and then checks the credentials locally against the main server through the
 * central server manager. Any failure is logged and raised as a FaultException carrying one
 * generic message. Success returns authentication data with a new prefixed session id and empty
 * ids. Windows identities are rejected outright.
 */
namespace Ixdalin.Vms.ClientSDK
{
    using System;
    using System.Security.Principal;
    using System.ServiceModel;

    using log4net;

    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.IoCServiceProvider;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Shared.WcfServiceHost;
    using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
    using ObjectRepository.Packages.UserManagement;
    using AuthApplicationType = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthApplicationType;
    using AuthenticationMode = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode;
    using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;

    /// <summary>
    /// Implementation of <see cref="IUserPasswordValidator"/> for OpCl.
    /// </summary>
    public class UserPasswordValidatorOpCl : UserPasswordValidatorBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserPasswordValidatorOpCl));

        /// <summary>
        /// Session ids are this prefix followed by a new Guid in its default 36-character form, 43
        /// characters in all.
        /// </summary>
        private const string SessionIdPrefix = "OpClSdk";
        private const string InvalidCredentials = "Invalid user credentials.";

        /// <summary>
        /// Static, so every validator instance records its outcomes in the same counter.
        /// </summary>
        private static readonly InvalidAuthenticationCounter InvalidAuthenticationCounter = new InvalidAuthenticationCounter();
        /// <summary>
        /// Resolved lazily by the CentralServerManager property; do not read this field directly.
        /// </summary>
        private ICentralServerManager centralServerManager;

        /// <inheritdoc/>
        public override WcfAuthenticationData ValidateWithResult(string formattedUserName, string formattedPassword)
        {
            AuthenticationMode authenticationMode;
            AuthApplicationType authApplicationType;
            string userName;
            string plainPassword;
            
           if (!ClientCredentialsHelper.TryParseUserName(formattedUserName, out authenticationMode, out authApplicationType, out userName, out _))
            {
                Logger.WarnFormat("Parsing of following user name failed: {0}", formattedUserName);
                // ThrowException always throws, so execution never goes past a failed check.
                ThrowException();
            }

            // The password format depends on the mode parsed from the user name, so the user name
            // must be parsed first.
            if (!ClientCredentialsHelper.TryParsePassword(formattedPassword, authenticationMode, out plainPassword, out _))
            {
                Logger.Warn("Parsing of password failed!");
                ThrowException();
            }

            // Only explicit credentials are accepted, checked after both parses have succeeded.
            if (authenticationMode != AuthenticationMode.Explicit)
            {
                Logger.WarnFormat("Not supported authentication mode: {0}.", authenticationMode);
                ThrowException();
            }

            if (authApplicationType != AuthApplicationType.Remote)
            {
                Logger.WarnFormat("Not supported authentication application type: {0}.", authApplicationType);
                ThrowException();
            }

            var userCredentials = new PasswordUserCredentials(userName, plainPassword);
            if (!this.TryAuthenticate(userCredentials))
            {
                Logger.WarnFormat("Cannot authenticate with user: {0}.", userName);
                ThrowException();
            }

            // The three Guid.Empty values and both false flags are the same on every successful
            // login; only the session id and user name vary.
            return new WcfAuthenticationData(
                 $"{SessionIdPrefix}{Guid.NewGuid()}",
                 userCredentials.UserName,
                 Guid.Empty,
                 Guid.Empty,
                 Guid.Empty,
                 isProxyUser: false,
                 isScriptingUser: false);
        }

        /// <inheritdoc/>
        public override WcfAuthenticationData ValidateWindowsUser(WindowsIdentity windowsIdentity, AuthApplicationType authApplicationType)
        {
            // This throws NotImplementedException rather than the FaultException used for rejected
            // credentials.
            throw new NotImplementedException("Windows authentication is not supported by RemoteClientApi.");
        }

        private ICentralServerManager CentralServerManager
        {
            get
            {
                // Looked up from ServiceProvider on first use and cached for this instance.
                return this.centralServerManager ?? (this.centralServerManager = ServiceProvider.GetObject<ICentralServerManager>());
            }
        }

        private bool TryAuthenticate(UserCredentials userCredentials)
        {
            // Of the out values, only the authenticated user group is kept; the rest are
            // discarded.
            var result = this.CentralServerManager.CheckLocallyMainServerCredentials(
                userCredentials,
                out _,
                out var authenticatedUserGroup,
                out _,
                out _,
                out _);

            // A result of Successful2FAuthenticationFailed also counts as a successful login here.
            var isLoginSuccessful =
                result == AuthenticationResult.Successful || result == AuthenticationResult.Successful2FAuthenticationFailed;

            // A login passes if the user is in an admin group or in the user group the main server
            // records as its UserGroupId.
            var isUserAdminLogin = authenticatedUserGroup is UserGroupAdminDataObject;
            var isUserGroupIdSame =
                this.CentralServerManager.MainServer.UserGroupId == authenticatedUserGroup.DataObjectId;

            if (isLoginSuccessful && (isUserGroupIdSame || isUserAdminLogin))
            {
                // Recorded as Successful even when the actual result was
                // Successful2FAuthenticationFailed.
                InvalidAuthenticationCounter.CountInvalidAuthentication(AuthenticationResult.Successful);
                return true;
            }

            // A correct password from a user in neither allowed group returns false but is not
            // counted as an invalid authentication.
            if (!isLoginSuccessful)
            {
                InvalidAuthenticationCounter.CountInvalidAuthentication(AuthenticationResult.AuthenticationFailed);
            }

            return false;
        }

        /// <summary>
        /// Every caller uses the default text, so clients get the same message whatever the reason
        /// for rejection.
        /// </summary>
        private static void ThrowException(string errorDetails = InvalidCredentials)
        {
            throw new FaultException(errorDetails);
        }
    }
}
