/*
 * Converts application types, credentials, authentication results and authentication modes between
 * the core types and the web service contract types, in both directions. Convert and the
 * ConvertToWcf methods go from core to contract, as AuthenticatedWcfClient uses them when it sets
 * channel credentials. The ConvertToRemoting overloads go from contract back to core. Unmapped
 * values are handled differently by direction. Core application types throw
 * ArgumentOutOfRangeException, and results fall back to AccessDenied. Contract application types
 * and modes throw a FaultException whose reason is InvalidCredentials.
 */
using System;
using System.ServiceModel;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using AuthenticationService = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    public static class AuthenticationTypeConverter
    {
        /// <summary>
        /// Several core types collapse into one contract type, so Convert followed by
        /// ConvertToRemoting is not a round trip: ConfigWizard goes out as ManagementClient and
        /// comes back as ManagementClient.
        /// </summary>
        public static AuthApplicationType Convert(Core.AuthApplicationType authApplicationType)
        {
            switch (authApplicationType)
            {
                case Core.AuthApplicationType.Unknown:
                    return AuthApplicationType.Unknown;
                case Core.AuthApplicationType.OperatorClient:
                    return AuthApplicationType.OperatorClient;
                case Core.AuthApplicationType.ManagementClient:
                // The configuration client (153's service clients) and the wizard (134) are management clients;
                // the service contract has no type of their own.
                case Core.AuthApplicationType.ConfigClient:
                case Core.AuthApplicationType.ConfigWizard:
                    return AuthApplicationType.ManagementClient;
                case Core.AuthApplicationType.InternalService:
                    return AuthApplicationType.InternalService;
                case Core.AuthApplicationType.ConfigService:
                    return AuthApplicationType.ConfigService;
                case Core.AuthApplicationType.OperatorClientLocalStorageService:
                    return AuthApplicationType.OperatorClientLocalStorageService;
                case Core.AuthApplicationType.MobileDesktop:
                    return AuthApplicationType.MobileDesktop;
                case Core.AuthApplicationType.MkhsSnapshotService:
                    return AuthApplicationType.MkhsSnapshotService;
                case Core.AuthApplicationType.Unlocking:
                    return AuthApplicationType.Unlocking;
                case Core.AuthApplicationType.HelperApplication:
                    return AuthApplicationType.HelperApplication;
                default:
                    // Core values with no case here throw. For example, MobileClient, which
                    // ConvertToRemoting can return, cannot be converted back by this method.
                    throw new ArgumentOutOfRangeException("authApplicationType", $"Unaccepted value supplied: {authApplicationType}");
            }
        }

        /// <summary>
        /// Throwing form of TryConvertToWcf. A null input also ends here, and its message then
        /// names no type, because input?.GetType() is null.
        /// </summary>
        public static Credentials ConvertToWcf(this Core.UserCredentials input)
        {
            Credentials output;
            if (TryConvertToWcf(input, out output))
            {
                return output;
            }

            throw new ArgumentException($"Credentials type not supported: {input?.GetType()}", nameof(input));
        }

        /// <summary>
        /// Types are checked in the order four-eyes, remote user group, plain password, and the
        /// first match decides. Null or any other type matches none, leaves output null and returns
        /// false.
        /// </summary>
        public static bool TryConvertToWcf(Core.UserCredentials input, out Credentials output)
        {
            output = null;
            var fourEyes = input as Core.FourEyesUserCredentials;
            if (fourEyes != null)
            {
                output = new FourEyesUserCredentials
                         {
                             Name = input.UserName,
                             Password = fourEyes.Password,
                             Name2 = fourEyes.UserName2,
                             Password2 = fourEyes.Password2
                         };
                return true;
            }

            var remoteUserGroupCredentials = input as Core.RemoteUserGroupCredentials;
            if (remoteUserGroupCredentials != null)
            {
                // The core RemoteUserGroupPasswordHash fills the contract's
                // RemoteUserGroupPassword field, and LoginUserName fills LogOnUserName.
                output = new WebServices.Contracts.Shared.RemoteUserGroupCredentials
                         {
                             Name = input.UserName,
                             Password = remoteUserGroupCredentials.Password,
                             RemoteUserGroupPassword = remoteUserGroupCredentials.RemoteUserGroupPasswordHash,
                             LogOnUserName = remoteUserGroupCredentials.LoginUserName
                         };
                return true;
            }

            var passwordUserCredentials = input as Core.PasswordUserCredentials;
            if (passwordUserCredentials != null)
            {
                // Plain password credentials become the contract's UserCredentials type.
                output = GetSingleUserCredentials(input.UserName, passwordUserCredentials.Password);
                return true;
            }

            return false;
        }

        public static Credentials GetSingleUserCredentials(string userName, string password)
        {
            return new UserCredentials
                   {
                       Name = userName,
                       Password = password
                   };
        }

        /// <summary>
        /// Reverses TryConvertToWcf, checking types in the same order. Null input returns null, and
        /// any other contract type throws ArgumentException.
        /// </summary>
        public static Core.UserCredentials ConvertToRemoting(Credentials input)
        {
            if (input == null)
            {
                return null;
            }

            var inputAsFourEyesUserCredentials = input as FourEyesUserCredentials;
            if (inputAsFourEyesUserCredentials != null)
            {
                return new Core.FourEyesUserCredentials(inputAsFourEyesUserCredentials.Name, inputAsFourEyesUserCredentials.Password, inputAsFourEyesUserCredentials.Name2, inputAsFourEyesUserCredentials.Password2);
            }

            var inputAsRemoteUserGroupCredentials = input as WebServices.Contracts.Shared.RemoteUserGroupCredentials;
            if (inputAsRemoteUserGroupCredentials != null)
            {
                // Built from Name, RemoteUserGroupPassword and LogOnUserName only; the contract's
                // Password field is not among the constructor arguments.
                return new Core.RemoteUserGroupCredentials(inputAsRemoteUserGroupCredentials.Name, inputAsRemoteUserGroupCredentials.RemoteUserGroupPassword, inputAsRemoteUserGroupCredentials.LogOnUserName);
            }
            
            var inputAsPasswordUserCredentials = input as UserCredentials;
            if (inputAsPasswordUserCredentials != null)
            {
                return new Core.PasswordUserCredentials(inputAsPasswordUserCredentials.Name, inputAsPasswordUserCredentials.Password);
            }

            throw new ArgumentException("Unknown class type " + input.GetType().Name, nameof(input));
        }

        /// <summary>
        /// Mirror of AuthenticationResultHelper: NoUserGroupLink goes out as AdUserGroupMissing.
        /// Core AccessDenied has no case of its own and reaches the default, which yields
        /// AccessDenied as well.
        /// </summary>
        public static AuthenticationService.AuthenticationResult ConvertToWcf(this Core.AuthenticationResult authenticationResult)
        {
            switch (authenticationResult)
            {
                case Core.AuthenticationResult.Success:
                    return AuthenticationService.AuthenticationResult.Success;
                case Core.AuthenticationResult.UserMustChangePassword:
                    return AuthenticationService.AuthenticationResult.UserMustChangePassword;
                case Core.AuthenticationResult.AccountLocked:
                    return AuthenticationService.AuthenticationResult.AccountLocked;
                case Core.AuthenticationResult.AccountExpired:
                    return AuthenticationService.AuthenticationResult.AccountExpired;
                case Core.AuthenticationResult.PowerViewerExpired:
                    return AuthenticationService.AuthenticationResult.PowerViewerExpired;
                case Core.AuthenticationResult.BlockingApplicationLoginQueueUpdated:
                    return AuthenticationService.AuthenticationResult.BlockingApplicationLoginQueueUpdated;
                case Core.AuthenticationResult.InvalidCertificate:
                    return AuthenticationService.AuthenticationResult.InvalidCertificate;
                case Core.AuthenticationResult.InvalidCredentials:
                    return AuthenticationService.AuthenticationResult.InvalidCredentials;
                case Core.AuthenticationResult.ReAuthenticationNeeded:
                    return AuthenticationService.AuthenticationResult.ReAuthenticationNeeded;
                case Core.AuthenticationResult.NoUserGroupLink:
                    return AuthenticationService.AuthenticationResult.AdUserGroupMissing;
                case Core.AuthenticationResult.AdMigrationMissing:
                    return AuthenticationService.AuthenticationResult.AdMigrationMissing;
                case Core.AuthenticationResult.AdUserNameInvalid:
                    return AuthenticationService.AuthenticationResult.AdUserNameInvalid;
                case Core.AuthenticationResult.AdUserMissing:
                    return AuthenticationService.AuthenticationResult.AdUserMissing;
                default:
                    return AuthenticationService.AuthenticationResult.AccessDenied;
            }
        }

        /// <summary>
        /// MobilityApplication is the one contract value mapped to a differently named core value.
        /// Contract values with no case raise a fault rather than an argument exception.
        /// </summary>
        public static Core.AuthApplicationType ConvertToRemoting(this AuthApplicationType authApplicationType)
        {
            switch (authApplicationType)
            {
                case AuthApplicationType.Unknown:
                    return Core.AuthApplicationType.Unknown;
                case AuthApplicationType.InternalService:
                    return Core.AuthApplicationType.InternalService;
                case AuthApplicationType.OperatorClient:
                    return Core.AuthApplicationType.OperatorClient;
                case AuthApplicationType.ManagementClient:
                    return Core.AuthApplicationType.ManagementClient;
                case AuthApplicationType.ConfigService:
                    return Core.AuthApplicationType.ConfigService;
                case AuthApplicationType.OperatorClientLocalStorageService:
                    return Core.AuthApplicationType.OperatorClientLocalStorageService;
                case AuthApplicationType.MobileDesktop:
                    return Core.AuthApplicationType.MobileDesktop;
                case AuthApplicationType.MkhsSnapshotService:
                    return Core.AuthApplicationType.MkhsSnapshotService;
                case AuthApplicationType.Unlocking:
                    return Core.AuthApplicationType.Unlocking;
                case AuthApplicationType.HelperApplication:
                    return Core.AuthApplicationType.HelperApplication;
                // The SSH tunnel service (216) logs its mobile clients on under this name.
                case AuthApplicationType.MobilityApplication:
                    return Core.AuthApplicationType.MobileClient;
                default:
                    // The fault's reason is the text InvalidCredentials, so an unknown application
                    // type reads like a credentials rejection rather than a conversion error.
                    throw new FaultException(AuthenticationService.AuthenticationResult.InvalidCredentials.ToString());
            }
        }

        /// <summary>
        /// Five contract modes fold into three core modes. For example, both FourEyes and
        /// FourEyesPassword give FourEyes, so the password variant cannot be told apart afterwards.
        /// </summary>
        public static Core.AuthenticationMode ConvertToRemoting(this AuthenticationService.AuthenticationMode authenticationMode)
        {
            switch (authenticationMode)
            {
                case AuthenticationService.AuthenticationMode.SingleUser:
                case AuthenticationService.AuthenticationMode.MultiUser:
                // The modes a channel's user name carries (ClientCredentialsHelper), as the validators pass them on.
                case AuthenticationService.AuthenticationMode.Password:
                    return Core.AuthenticationMode.SingleUser;
                case AuthenticationService.AuthenticationMode.FourEyes:
                case AuthenticationService.AuthenticationMode.FourEyesPassword:
                    return Core.AuthenticationMode.FourEyes;
                case AuthenticationService.AuthenticationMode.RemoteUserGroup:
                    return Core.AuthenticationMode.RemoteUserGroupCredentials;
                default:
                    // As with application types, an unmapped mode raises a fault whose reason
                    // reads InvalidCredentials.
                    throw new FaultException(AuthenticationService.AuthenticationResult.InvalidCredentials.ToString());
            }
        }
    }
}
