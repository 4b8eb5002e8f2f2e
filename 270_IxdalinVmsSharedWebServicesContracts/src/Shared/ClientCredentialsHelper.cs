namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Security;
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

        public static void SetClientCredentials<T>(this ChannelFactory<T> factory, AuthApplicationType appType, Credentials credentials)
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

        /// <summary>
        /// A user name that carries encoded credentials spans several lines (see GetEncodedUserCredentials);
        /// a plain user name is a single line.
        /// </summary>
        public static bool IsUserNameWithEncodedCredentials(string userName)
        {
            return userName != null && userName.IndexOfAny(LineBreaks) >= 0;
        }

        /// <summary>
        /// The lines of an encoded user name joined by '|', fit for one log line; a plain user name as it is.
        /// </summary>
        public static string GetDisplayStringForUserNameWithEncodedCredentials(string userName)
        {
            return IsUserNameWithEncodedCredentials(userName)
                       ? string.Join("|", userName.Split(LineBreaks, StringSplitOptions.RemoveEmptyEntries))
                       : userName;
        }

        /// <summary>
        /// Reads a password hash sent as a hex string (two digits a byte, as GetEncodedUserCredentials writes it).
        /// Item1 is the hash, or null when the string is no hex string; Item2 tells whether it was one.
        /// </summary>
        public static Tuple<byte[], bool> TryConvertHexStringToByteArray(string hexString)
        {
            if (string.IsNullOrEmpty(hexString) || hexString.Length % 2 != 0 || !hexString.All(Uri.IsHexDigit))
            {
                return Tuple.Create<byte[], bool>(null, false);
            }

            var bytes = new byte[hexString.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hexString.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return Tuple.Create(bytes, true);
        }

        /// <summary>
        /// The operator client sends the stored hash of the remote user group's password; any other application
        /// sends the password as typed, which may read as hex as well. So the clear text is passed on unless the
        /// password came as a hash from the operator client.
        /// </summary>
        public static bool UseClearTextPasswordForRemoteUserGroup(AuthApplicationType appType, bool hasHash)
        {
            return !hasHash || (appType != AuthApplicationType.OperatorClient
                                && appType != AuthApplicationType.Operator
                                && appType != AuthApplicationType.OperatorGartevo);
        }

        public static SecureString ConvertToSecureString(string password)
        {
            if (password == null)
            {
                return null;
            }

            var secureString = new SecureString();
            foreach (var c in password)
            {
                secureString.AppendChar(c);
            }

            secureString.MakeReadOnly();
            return secureString;
        }

        /// <summary>
        /// The communication object behind a channel that ChannelFactory.CreateChannel returned.
        /// </summary>
        public static ICommunicationObject GetCommunicationObject<TChannel>(this TChannel channel)
            where TChannel : class
        {
            return (ICommunicationObject)channel;
        }

        /// <summary>
        /// Opening the channel that carries the credentials is the log-on: an open that goes through is Success,
        /// a rejected one gives the server's result (see GetAuthenticationResult) and the faulted channel is aborted.
        /// Any other failure (server not reachable, timeout) goes to the caller.
        /// </summary>
        public static AuthenticationResult Authenticate(ICommunicationObject communicationObject, Action open)
        {
            try
            {
                open();
                return AuthenticationResult.Success;
            }
            catch (MessageSecurityException e)
            {
                communicationObject.Abort();
                return GetAuthenticationResult(e);
            }
        }

        private static string Join(AuthenticationMode mode, AuthApplicationType appType, string userName, string logOnUserName)
        {
            var encoded = mode + Separator + appType + Separator + userName;
            return logOnUserName == null ? encoded : encoded + Separator + logOnUserName;
        }
    }
}
