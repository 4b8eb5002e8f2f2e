namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;

    /// <summary>
    /// Carries the credentials of a log-on through the user name and password of a WCF channel.
    /// The user name holds, one per line, the authentication mode, the application type, the user
    /// name and (four-eyes, remote user group) the second user name; the password holds the
    /// password and, for four-eyes, the second password on the next line. A remote user group sends
    /// its password hash as a hex string, or the clear-text password when there is no hash.
    /// The server reads both back with TryParseUserName and TryParsePassword.
    /// </summary>
    public static class ClientCredentialsHelper
    {
        private const string Separator = "\n";

        private static readonly char[] LineBreaks = { '\r', '\n' };

        public static void SetClientCredentials<T>(ChannelFactory<T> factory, AuthApplicationType appType, Credentials credentials)
        {
            GetEncodedUserCredentials(appType, credentials, out var userName, out var password);
            factory.Credentials.UserName.UserName = userName;
            factory.Credentials.UserName.Password = password;
        }

        public static void GetEncodedUserCredentials(AuthApplicationType appType, Credentials credentials, out string userName, out string password)
        {
            // The more specific credential classes are tested first, FourEyesUserCredentials
            // derives from UserCredentials.
            switch (credentials)
            {
                case FourEyesUserCredentials fourEyes:
                    userName = Join(AuthenticationMode.FourEyesPassword, appType, fourEyes.Name, fourEyes.Name2);
                    password = fourEyes.Password + Separator + fourEyes.Password2;
                    break;
                case RemoteUserGroupCredentials remoteUserGroup:
                    userName = Join(AuthenticationMode.RemoteUserGroup, appType, remoteUserGroup.Name, remoteUserGroup.LogOnUserName);
                    password = remoteUserGroup.RemoteUserGroupPassword != null
                                   ? BitConverter.ToString(remoteUserGroup.RemoteUserGroupPassword).Replace("-", string.Empty)
                                   : remoteUserGroup.Password;
                    break;
                case UserCredentials user:
                    userName = Join(AuthenticationMode.Password, appType, user.Name, null);
                    password = user.Password;
                    break;
                default:
                    throw new ArgumentException($"Credentials type not supported: {credentials?.GetType()}", nameof(credentials));
            }
        }

        public static bool TryParseUserName(string encodedUserName, out AuthenticationMode authenticationMode, out AuthApplicationType authApplicationType, out string userName, out string logOnUserName)
        {
            authenticationMode = default(AuthenticationMode);
            authApplicationType = default(AuthApplicationType);
            userName = null;
            logOnUserName = null;
            var lines = encodedUserName?.Split(LineBreaks, StringSplitOptions.RemoveEmptyEntries);
            if (lines == null || lines.Length < 3 || lines.Length > 4
                || !Enum.TryParse(lines[0], out authenticationMode)
                || !Enum.TryParse(lines[1], out authApplicationType))
            {
                return false;
            }

            userName = lines[2];
            logOnUserName = lines.Length == 4 ? lines[3] : null;
            return true;
        }

        public static bool TryParsePassword(string encodedPassword, AuthenticationMode authenticationMode, out string password, out string password2)
        {
            password = encodedPassword;
            password2 = null;
            if (encodedPassword == null)
            {
                return false;
            }

            if (authenticationMode != AuthenticationMode.FourEyesPassword)
            {
                return true;
            }

            var index = encodedPassword.IndexOf(Separator, StringComparison.Ordinal);
            if (index < 0)
            {
                return false;
            }

            password = encodedPassword.Substring(0, index).TrimEnd('\r');
            password2 = encodedPassword.Substring(index + Separator.Length);
            return true;
        }

        /// <summary>
        /// The server rejects a log-on with a FaultException whose message is the name of the
        /// AuthenticationResult; anything else counts as AccessDenied.
        /// </summary>
        public static AuthenticationResult GetAuthenticationResult(MessageSecurityException e)
        {
            var fault = e?.InnerException as FaultException;
            return fault != null && Enum.TryParse(fault.Message, out AuthenticationResult result) && !int.TryParse(fault.Message, out _)
                       ? result
                       : AuthenticationResult.AccessDenied;
        }

        private static string Join(AuthenticationMode mode, AuthApplicationType appType, string userName, string logOnUserName)
        {
            var encoded = mode + Separator + appType + Separator + userName;
            return logOnUserName == null ? encoded : encoded + Separator + logOnUserName;
        }
    }
}
