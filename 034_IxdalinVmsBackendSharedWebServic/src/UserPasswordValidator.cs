/*
 * Turns encoded WCF user name and password strings into a credential object and authenticates it,
 * either returning session and user data or throwing a FaultException. ValidateWithResult parses
 * the strings and picks the credential type by mode, while ValidateWindowsUser skips parsing. Both
 * end in ValidateWithResultCore, which calls the virtual Authenticate and turns any non-success
 * result into a fault. Subclasses replace Authenticate to change where and how the credentials are
 * checked.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using Ixdalin.IoCServiceProvider;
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
using RemoteUserGroupCredentials = Ixdalin.Vms.Core.RemoteUserGroupCredentials;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    [ComVisible(false)]
    public class UserPasswordValidator : UserPasswordValidatorBase
    {
        #region Constructors

        public UserPasswordValidator()
        {
        }

        #endregion Constructors

        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(UserPasswordValidator));

        private IUserAuthenticationService userAuthenticationService;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Resolved from the service provider on first use and cached in the field for later calls.
        /// </summary>
        protected IUserAuthenticationService UserAuthenticationService => userAuthenticationService ??
                                                                          (userAuthenticationService = ServiceProvider.GetObject<IUserAuthenticationService>());

        #endregion Properties

        #region Methods

        public override WcfAuthenticationData ValidateWithResult(string userName,
            string password)
        {
            // The user name string carries the mode and the application type as well as one or two
            // user names; if it cannot be parsed, the client only sees the Fail result.
            if (!ClientCredentialsHelper.TryParseUserName(userName,
                out var authenticationMode,
                out var authApplicationType,
                out var userName1,
                out var userName2))
            {
                Logger.WarnFormat("Parsing of following user name failed: {0}", userName);
                throw new FaultException(AuthenticationResult.Fail.ToString());
            }

            // Password parsing takes the parsed mode; password2 is used below only for
            // FourEyesPassword.
            if (!ClientCredentialsHelper.TryParsePassword(password,
                authenticationMode,
                out var password1,
                out var password2))
            {
                Logger.Warn("Parsing of password failed!");
                throw new FaultException(AuthenticationResult.Fail.ToString());
            }

            if (Logger.IsDebugEnabled)
            {
                // Newlines in the raw user name are replaced by "|" so the entry stays on one
                // line, and a null name is logged as "<null>".
                Logger.DebugFormat("Starting validation of userName: {0}", userName?.Replace(Environment.NewLine, "|") ?? "<null>");
            }

            UserCredentials userCredentials;
            switch (authenticationMode)
            {
                case AuthenticationMode.Password:
                    userCredentials = new PasswordUserCredentials(userName1, password1);
                    break;

                case AuthenticationMode.FourEyesPassword:
                    // Both users' names and passwords go into one credential object, which
                    // Authenticate splits again.
                    userCredentials = new FourEyesUserCredentials(userName1, password1, userName2, password2);
                    break;

                case AuthenticationMode.RemoteUserGroup:
                    // The first password is read as a hex string; Item1 holds the bytes, and the
                    // null check below treats a null Item1 as having no hash.
                    var clVectorHashBytes = ClientCredentialsHelper.TryConvertHexStringToByteArray(password1).Item1;
                    var useClearTextPasswordForRemoteUserGroup =
                        ClientCredentialsHelper.UseClearTextPasswordForRemoteUserGroup(
                            authApplicationType,
                            clVectorHashBytes != null);
                    // A clear text password is wrapped only when the helper allows it for this
                    // application type and hash state; otherwise null is passed in its place.
                    var securePassword = useClearTextPasswordForRemoteUserGroup
                                             ? ClientCredentialsHelper.ConvertToSecureString(password1)
                                             : null;
                    userCredentials = new RemoteUserGroupCredentials(userName1, securePassword, clVectorHashBytes, userName2);
                    break;

                // Any other mode is rejected with the generic Fail result.
                default:
                    throw new FaultException(AuthenticationResult.Fail.ToString());
            }

            return ValidateWithResultCore(authenticationMode, authApplicationType, userCredentials);
        }

        public override WcfAuthenticationData ValidateWindowsUser(WindowsIdentity windowsIdentity, AuthApplicationType authApplicationType)
        {
            // Windows logons always run in Password mode, with the identity taking the place of a
            // name and password.
            var userCredentials = new WindowsUserCredentials(windowsIdentity);
            return ValidateWithResultCore(AuthenticationMode.Password, authApplicationType, userCredentials);
        }

        /// <summary>
        /// Unlike the parsing failures above, a failed authentication puts its specific result
        /// name, such as UnknownFail, into the fault.
        /// </summary>
        private WcfAuthenticationData ValidateWithResultCore(AuthenticationMode authenticationMode, AuthApplicationType authApplicationType, UserCredentials userCredentials)
        {
            var authenticationResult = Authenticate(authenticationMode,
                userCredentials,
                authApplicationType,
                out var sessionId,
                out var usrGrpId,
                out var permissionGroupId,
                out var userProfileId,
                out var isLdapUser,
                out var isAdminUser);

            if (authenticationResult != AuthenticationResult.Success)
            {
                throw new FaultException(authenticationResult.ToString());
            }

            // The user name comes from the credential object, not from the raw encoded string.
            return new WcfAuthenticationData(sessionId,
                userCredentials.UserName,
                usrGrpId,
                permissionGroupId,
                userProfileId,
                isLdapUser,
                isAdminUser);
        }

        /// <summary>
        /// Base version: it asks the user authentication service directly and creates no session,
        /// so sessionId is always empty.
        /// </summary>
        protected virtual AuthenticationResult Authenticate(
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
            sessionId = string.Empty;

            UserCredentials firstCredentials;
            UserCredentials secondCredentials = null;
            // Four-eyes credentials are split into two password credentials, passed as first and
            // second; any other type goes through unchanged, with no second credential.
            if (userCredentials is FourEyesUserCredentials fourEyesUserCredentials)
            {
                // split fourEyes credentials
                firstCredentials = new PasswordUserCredentials(fourEyesUserCredentials.UserName, fourEyesUserCredentials.SecurePassword);
#pragma warning disable CA1062 // Null-Prüfung validate parameter: secondCredentials
                secondCredentials = new PasswordUserCredentials(fourEyesUserCredentials.UserName2, fourEyesUserCredentials.SecurePassword2);
#pragma warning restore CA1062 // Null-Prüfung validate parameter: secondCredentials
            }
            else
            {
                firstCredentials = userCredentials;
            }

            // Mode, application type and result are converted between the WCF contract enums and
            // the remoting ones the service uses.
            var authenticationResult = UserAuthenticationService.TryAuthenticate(authenticationMode.ConvertToRemoting(),
                firstCredentials,
                secondCredentials,
                authApplicationType.ConvertToRemoting(),
                out var userDetails);

            // When userDetails is null, the ids fall back to Guid.Empty and the flags to false.
            firstUserGroupId = userDetails?.UserGroupId ?? Guid.Empty;
            permissionGroupId = userDetails?.PermissionGroupId ?? Guid.Empty;
            userProfileId = userDetails?.UserProfileId ?? Guid.Empty;
            isLdapUser = userDetails?.IsLdapUser ?? false;
            isAdminUser = userDetails?.IsAdminUser ?? false;

            return authenticationResult.ConvertToWcf();
        }

        #endregion Methods
    }
}
