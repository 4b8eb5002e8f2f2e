/*
 * Translates the authentication result reported by the service into the core result enum, so code
 * outside the WCF layer works with a single set of values.
 */
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using AuthenticationService = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    public static class AuthenticationResultHelper
    {
        /// <summary>
        /// An extension method, so it is called as result.ConvertToCoreAuthenticationResult(). Each
        /// listed service value maps to the core value of the same name, with one exception.
        /// </summary>
        public static AuthenticationResult ConvertToCoreAuthenticationResult(this AuthenticationService.AuthenticationResult webServiceAuthenticationResult)
        {
            switch (webServiceAuthenticationResult)
            {
                case AuthenticationService.AuthenticationResult.Success:            return AuthenticationResult.Success;
                case AuthenticationService.AuthenticationResult.UserMustChangePassword:  return AuthenticationResult.UserMustChangePassword;
                case AuthenticationService.AuthenticationResult.InvalidCredentials: return AuthenticationResult.InvalidCredentials;
                case AuthenticationService.AuthenticationResult.AccountLocked:      return AuthenticationResult.AccountLocked;
                case AuthenticationService.AuthenticationResult.ReAuthenticationNeeded:  return AuthenticationResult.ReAuthenticationNeeded;
                case AuthenticationService.AuthenticationResult.AccountExpired:     return AuthenticationResult.AccountExpired;
                case AuthenticationService.AuthenticationResult.AccessDenied:       return AuthenticationResult.AccessDenied;
                case AuthenticationService.AuthenticationResult.InvalidCertificate: return AuthenticationResult.InvalidCertificate;
                case AuthenticationService.AuthenticationResult.BlockingApplicationLoginQueueUpdated: return AuthenticationResult.BlockingApplicationLoginQueueUpdated;
                case AuthenticationService.AuthenticationResult.PowerViewerExpired: return AuthenticationResult.PowerViewerExpired;
                // The one renamed pair: AdUserGroupMissing becomes NoUserGroupLink, and
                // AuthenticationTypeConverter's result ConvertToWcf maps it back the same way.
                case AuthenticationService.AuthenticationResult.AdUserGroupMissing: return AuthenticationResult.NoUserGroupLink;
                case AuthenticationService.AuthenticationResult.AdMigrationMissing: return AuthenticationResult.AdMigrationMissing;
                case AuthenticationService.AuthenticationResult.AdUserNameInvalid: return AuthenticationResult.AdUserNameInvalid;
                case AuthenticationService.AuthenticationResult.AdUserMissing: return AuthenticationResult.AdUserMissing;
                // Any value without a case falls back to AccessDenied instead of throwing, so an
                // unmapped result still reads as a refused login.
                default:
                    return AuthenticationResult.AccessDenied;
            }
        }
    }
}
