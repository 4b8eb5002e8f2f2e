/*
 * Validates operator credentials and decides whether a user may close the application. It asks the
 * authentication service first and falls back to local checks. A local check combines the password
 * file and local repository results, gated by offline logon permission, and records failures in a
 * shared InvalidAuthenticationCounter. The collaborators are mutable internal static fields, so
 * all state is shared by every caller.
 */
using System;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using AuthenticationResult = Ixdalin.Vms.Core.AuthenticationResult;
using AuthenticationMode = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthenticationMode;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public static class OperatorClientCredentialValidator
    {
        /// <summary>
        /// A single counter for all calls; local failures and denied close attempts add to it
        /// through CountInvalidAuthenticationWithWaitCursor.
        /// </summary>
        internal static readonly InvalidAuthenticationCounter InvalidAuthenticationCounter = new InvalidAuthenticationCounter();

        internal static IUserProvider userProvider = new UserProvider();
        internal static ILogonPermissionsValidator logonPermissionsValidator = new LogonPermissionsValidator();
        internal static IPasswordFileAuthentifier passwordFileAuthentifier = new PasswordFileAuthentifier();
        internal static ILocalRepositoryAuthentifier localRepositoryAuthentifier = new LocalRepositoryAuthentifier();
        internal static IClosingPermissionValidator closingPermissionValidator = new ClosingPermissionValidator();


        /// <summary>
        /// Non-password credentials are always invalid. The service is asked in SingleFactor mode.
        /// Server errors and two-factor results fall back to the local check. FourEyesPending
        /// counts as valid only when four-eyes is ignored, while WaitingForHigherPriorityOperation
        /// always counts as valid.
        /// </summary>
        public static bool AreCredentialsValid(ICentralServerManager centralServerManager, IAuthenticationServiceClient authenticationServiceClient, UserCredentials credentials, bool ignoreFourEyesAuthentication)
        {
            var passwordCredentials = credentials as PasswordUserCredentials;
            if (passwordCredentials == null)
            {
                return false;
            }

            AuthenticationResult authenticationResult = authenticationServiceClient.ValidateCredentials(passwordCredentials.UserName, passwordCredentials.Password, AuthenticationMode.SingleFactor);
            switch (authenticationResult)
            {
                case AuthenticationResult.Ok:
                case AuthenticationResult.WaitingForHigherPriorityOperation:
                    return true;
                case AuthenticationResult.TokenExpired:
                case AuthenticationResult.UserNameNotFound:
                case AuthenticationResult.GeneralError:
                case AuthenticationResult.MainServerNotAvailable:
                case AuthenticationResult.TwoFactorAuthenticationRequired:
                case AuthenticationResult.SecondFactorIncorrect:
                    return CheckCredentialsLocally(centralServerManager, passwordCredentials, ignoreFourEyesAuthentication);
                case AuthenticationResult.FourEyesPending:
                    return ignoreFourEyesAuthentication;
                case AuthenticationResult.Unknown:
                case AuthenticationResult.UnExpectedError:
                case AuthenticationResult.LogonMethodIsNotAllowed:
                case AuthenticationResult.BypassMainServerNotAvailable:
                case AuthenticationResult.ClientVersionMismatch:
                case AuthenticationResult.NoVersionInformationAvailable:
                case AuthenticationResult.InvalidCredentials:
                case AuthenticationResult.NoConfigurationDataAvailable:
                case AuthenticationResult.TokenRequired:
                case AuthenticationResult.Scheduled:
                case AuthenticationResult.ConfigurationCorrupt:
                case AuthenticationResult.UnsupportedCryptoKeyType:
                    return false;
                // Any AuthenticationResult value not listed above throws.
                default:
                    throw new ArgumentOutOfRangeException(string.Format("The value {0} is not supported.", authenticationResult));
            }
        }

        /// <summary>
        /// Authenticates the given *clear text* userName/password credentials
        /// against the local configuration. 
        /// </summary>
        /// <returns>
        /// true if username &amp; password are matched against the configuration, 
        /// false otherwise.
        /// </returns>        
        public static bool CheckCredentialsLocally(ICentralServerManager centralServerManager, PasswordUserCredentials credentials, bool ignoreFourEyesAuthentication)
        {
            // Delegates to the overload below and discards the group ids. That overload returns
            // only results that already pass the same validity rule, or InvalidCredentials, so the
            // second test just maps the result to a bool.
            bool valid = true;
            if (IsAuthenticationResultInvalid(CheckCredentialsLocally(centralServerManager,
                credentials, out _, out _, ignoreFourEyesAuthentication), ignoreFourEyesAuthentication))
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Authenticates the given *clear text* userName/password credentials
        /// against the local configuration. 
        /// </summary>
        /// <returns>
        /// The authentication result; InvalidCredentials if the credentials 
        /// are not matched against the configuration.
        /// </returns>        
        public static AuthenticationResult CheckCredentialsLocally(ICentralServerManager centralServerManager, PasswordUserCredentials credentials, out Guid firstUserGroupId, out Guid fourEyesPairGroupGuid,
            bool ignoreFourEyesAuthentication)
        {
            AuthenticationResult result = GetAggregatedAuthenticationResult(centralServerManager, credentials, out firstUserGroupId, out fourEyesPairGroupGuid);
            if (IsAuthenticationResultInvalid(result, ignoreFourEyesAuthentication))
            {
                // Every local failure is counted and reported as InvalidCredentials, so the caller
                // cannot tell, for example, UserNameNotFound apart from a wrong password.
                InvalidAuthenticationCounter.CountInvalidAuthenticationWithWaitCursor(AuthenticationResult.InvalidCredentials);
                return AuthenticationResult.InvalidCredentials;
            }

            return result;
        }

        /// <summary>
        /// Ok is always valid. When ignoreFourEyesAuthentication is true, FourEyesPending and
        /// WaitingForHigherPriorityOperation are valid too. For example, FourEyesPending is invalid
        /// with false and valid with true.
        /// </summary>
        private static bool IsAuthenticationResultInvalid(AuthenticationResult result, bool ignoreFourEyesAuthentication)
        {
            return result != AuthenticationResult.Ok && (!ignoreFourEyesAuthentication ||
                                                         (result != AuthenticationResult.FourEyesPending && result != AuthenticationResult.WaitingForHigherPriorityOperation));
        }

        private static AuthenticationResult GetAggregatedAuthenticationResult(ICentralServerManager centralServerManager, PasswordUserCredentials credentials, out Guid firstUserGroupId, out Guid fourEyesPairGroupGuid)
        {
            // Both sources are queried every time, before permissions are checked. The repository
            // query also supplies the group ids.
            var authenticationResultPasswordFile = passwordFileAuthentifier.AuthenticateToPasswordFile(userProvider, centralServerManager, credentials);
            var authenticationResultLocalRepository = localRepositoryAuthentifier.CheckRepositoryCredentials(centralServerManager, credentials, out firstUserGroupId, out fourEyesPairGroupGuid);

            // The four-eyes pair group takes precedence for the permission check; the first user
            // group is used only when the pair group is Guid.Empty.
            var groupGuid = fourEyesPairGroupGuid != Guid.Empty ? fourEyesPairGroupGuid : firstUserGroupId;
            // Without offline logon permission the result is InvalidCredentials, whatever the
            // password checks returned.
            if (!logonPermissionsValidator.HasOfflineLogonPermissions(userProvider, credentials.UserName, centralServerManager, groupGuid))
            {
                return AuthenticationResult.InvalidCredentials;
            }

            // The password file result wins unless the user is absent from the file. For example,
            // InvalidCredentials from the file is returned even when the repository says Ok.
            if (authenticationResultPasswordFile != AuthenticationResult.UserNameNotFound)
            {
                return authenticationResultPasswordFile;
            }

            return authenticationResultLocalRepository;
        }

        public static bool IsUserAllowedToCloseTheApplication(
            ICentralServerManager centralServerManager,
            IAuthenticationServiceClient authenticationServiceClient,
            UserCredentials credentials)
        {
            var hasClosingPermission = closingPermissionValidator.HasClosingPermission(credentials.UserName);
            // Both checks always run, and four-eyes authentication is never ignored when deciding
            // whether the application may be closed.
            var isValidCredentials = AreCredentialsValid(centralServerManager, authenticationServiceClient, credentials, false);

            // Only users with valid credentials but no closing permission are counted at this
            // step; failing credentials are not counted here.
            if (!hasClosingPermission && isValidCredentials)
            {
                InvalidAuthenticationCounter.CountInvalidAuthenticationWithWaitCursor(AuthenticationResult.InvalidCredentials);
            }

            return hasClosingPermission && isValidCredentials;
        }
    }
}
