/*
 * Maps each authentication result to a status image and a status text, and pushes that pair to a
 * login screen that implements the status interface. A static table, built once in the type
 * initializer, serves every lookup. The SetStatus entry points send success and dual-authorization
 * results to the top status line and all other results to the bottom line. Both setters read the
 * table through GetPair. A result missing from the table leaves the screen untouched and makes the
 * setter return false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ixdalin.Vms.Client.Shared.Authentication.Resources;
using Ixdalin.Vms.Core;
using Ixdalin.HostApplication.Api.Support;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    public static class AuthenticationStatusToDataProvider
    {
        #region Fields

        /// <summary>
        /// Filled only by the static constructor and only read afterwards. The pair's Key is the
        /// image and its Value is the text. Success and Failed are present but carry a null image
        /// and empty text, so a lookup for them succeeds yet shows nothing.
        /// </summary>
        private static Dictionary<AuthenticationResult, KeyValuePair<Image, string>> resultToImageString;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the first use of any member. Dictionary.Add throws on a repeated key,
        /// so a result listed twice would make the type initializer fail, and every later call into
        /// this class would then throw TypeInitializationException. Each result must appear at most
        /// once.
        /// </summary>
        static AuthenticationStatusToDataProvider()
        {
            resultToImageString = new Dictionary<AuthenticationResult, KeyValuePair<Image, string>>();
            resultToImageString.Add(AuthenticationResult.Success, new KeyValuePair<Image, string>(null, string.Empty));
            resultToImageString.Add(AuthenticationResult.Failed, new KeyValuePair<Image, string>(null, string.Empty));
            resultToImageString.Add(
                AuthenticationResult.FailedWrongUserNameOrWrongPassword,
                new KeyValuePair<Image, string>(Resources.Resources.WrongPassword,
                                                Resources.Resources.BottomStatusText_WrongNameOrPassword));
            resultToImageString.Add(
                AuthenticationResult.FailedChangedSchedule,
                new KeyValuePair<Image, string>(Resources.Resources.WrongSchedule,
                                                Resources.Resources.BottomStatusText_WrongSchedule));
            resultToImageString.Add(
                AuthenticationResult.FailedMaxClientReached,
                new KeyValuePair<Image, string>(Resources.Resources.MaxClients,
                                                Resources.Resources.BottomStatusText_MaxClientReached));
            resultToImageString.Add(
                AuthenticationResult.FailedWrongLicense,
                new KeyValuePair<Image, string>(Resources.Resources.WrongLicense,
                                                Resources.Resources.BottomStatusText_WrongLicense));
            // Several results, such as authentication disabled, connection problem and forbidden,
            // share the generic OtherAuthenticationError image and differ only in their text.
            resultToImageString.Add(
                AuthenticationResult.FailedAuthenticationDisabled,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BottomStatusText_AuthenticationDisabled));
            resultToImageString.Add(
                AuthenticationResult.FailedIncompatibleVersion,
                new KeyValuePair<Image, string>(Resources.Resources.WrongVersion,
                                                Resources.Resources.BottomStatusText_IncompatibleVersion));
            resultToImageString.Add(
                AuthenticationResult.FailedConnectionProblem,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BottomStatusText_ServerNotReachable));
            // A server disconnect gets the generic error text rather than a specific one.
            // FailedForbidden and AccessDenied below map to this same pair.
            resultToImageString.Add(
                AuthenticationResult.FailedServerDisconnect,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BotoomStatusText_OtherAuthenticationError));
            resultToImageString.Add(
                AuthenticationResult.FailedWrongUserGroupType,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BottomStatusText_WrongUserGroupType));
            resultToImageString.Add(
                AuthenticationResult.FailedDualAuthorizationRequired,
                new KeyValuePair<Image, string>(Resources.Resources.DualAuthorizationRequired,
                                                Resources.Resources.BottomStatusText_4eyesRequired));
            resultToImageString.Add(
                AuthenticationResult.FailedDualAuthorizationOptional,
                new KeyValuePair<Image, string>(Resources.Resources.DualAuthorizationOptional,
                                                Resources.Resources.BottomStatusText_4eyesOptional));
            resultToImageString.Add(
                AuthenticationResult.FailedForbidden,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BotoomStatusText_OtherAuthenticationError));
            resultToImageString.Add(
                AuthenticationResult.FailedOmitLocalConfiguration,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BottomStatusText_NoLocalConfiguration));
            resultToImageString.Add(
                AuthenticationResult.FailedSshTunnelUnavailable,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BottomStatusText_SshTunnelUnavailable));
            resultToImageString.Add(
                AuthenticationResult.FailedSshClientAuthenticationFailed,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BottomStatusText_SshClientAuthenticationFailed));
            resultToImageString.Add(
                AuthenticationResult.FailedMultipleLogonOfOperatorsDenied,
                new KeyValuePair<Image, string>(Resources.Resources.MultipleLogonOfOperatorsDenied,
                                                Resources.Resources.BottomStatusText_MultipleLogonOfOperatorsDenied));
            resultToImageString.Add(
                AuthenticationResult.FailedRemoteAccessDenied,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BottomStatusText_RemoteAccessDenied));
            resultToImageString.Add(
                AuthenticationResult.FailedUserLockedTemporarily,
                new KeyValuePair<Image, string>(
                    Resources.Resources.OtherAuthenticationError,
                    Resources.Resources.BottomStatusText_WrongPasswordTooManyTimes));
            resultToImageString.Add(
                AuthenticationResult.FailedUserDisabled,
                new KeyValuePair<Image, string>(
                    Resources.Resources.OtherAuthenticationError,
                    Resources.Resources.BottomStatusText_UserAccountIsDisabled));
            // The must-change and expired password refusals reuse the WrongPassword image.
            // UserMustChangePassword further down maps to the same pair as this entry.
            resultToImageString.Add(
                AuthenticationResult.FailedUserMustChangePassword,
                new KeyValuePair<Image, string>(
                    Resources.Resources.WrongPassword,
                    Resources.Resources.BottomStatusText_UserMustChangePassword));
            resultToImageString.Add(
                AuthenticationResult.FailedPasswordHasExpired,
                new KeyValuePair<Image, string>(
                    Resources.Resources.WrongPassword,
                    Resources.Resources.BottomStatusText_PasswordHasExpired));
            resultToImageString.Add(
                AuthenticationResult.FailedUserWithoutLogonPermissionCannotBeLoggedInRemotely,
                new KeyValuePair<Image, string>(
                    Resources.Resources.OtherAuthenticationError,
                    Resources.Resources.BottomStatusText_NoLogonPermission));
            // The log-on at the main server (314's data access client) gives the server's refusal under these names; the
            // server refuses a wrong password, a licence refusal and other reasons alike as AccessDenied.
            resultToImageString.Add(
                AuthenticationResult.AccessDenied,
                new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError,
                                                Resources.Resources.BotoomStatusText_OtherAuthenticationError));
            resultToImageString.Add(
                AuthenticationResult.UserMustChangePassword,
                new KeyValuePair<Image, string>(Resources.Resources.WrongPassword,
                                                Resources.Resources.BottomStatusText_UserMustChangePassword));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false when the provider does not implement IAuthDataProviderStatus, and also for
        /// a null provider, because the is test fails on null. Otherwise it returns the result of
        /// SetStatus. The SetStatus overload taking IAuthenticationDataProvider returns true in
        /// that same case.
        /// </summary>
        public static bool SetAuthentifierDataProviderStatus(IAuthenticationDataProvider authenticationDataProvider, AuthenticationResult ar)
        {
            return authenticationDataProvider is IAuthDataProviderStatus &&
                   SetStatus((IAuthDataProviderStatus)authenticationDataProvider, ar);
        }

        public static bool SetStatus(IAuthDataProviderStatus loginForm, AuthenticationResult ar)
        {
            // Example: FailedDualAuthorizationRequired is instant, so the top status gets the
            // DualAuthorizationRequired image and its text with forceUpdate true.
            // FailedWrongLicense is not instant, so it goes to the bottom status. A null loginForm
            // throws ArgumentNullException from either setter.
            return IsInstantResult(ar)
                       ? SetTopStatus(loginForm, ar, true)
                       : SetBottomStatus(loginForm, ar);
        }

        /// <summary>
        /// A provider without the status interface, or a null one, yields true, the same value a
        /// successfully set status returns. A provider with the interface returns the setter's
        /// outcome, which is false for an unmapped result.
        /// </summary>
        public static bool SetStatus(IAuthenticationDataProvider loginForm, AuthenticationResult ar)
        {
            return !(loginForm is IAuthDataProviderStatus) ||
                   SetStatus((IAuthDataProviderStatus)loginForm, ar);
        }

        /// <summary>
        /// Success and both dual-authorization outcomes count as instant. Every other value,
        /// whether mapped or not, goes to the bottom status.
        /// </summary>
        private static bool IsInstantResult(AuthenticationResult ar)
        {
            switch (ar)
            {
                case AuthenticationResult.Success:
                case AuthenticationResult.FailedDualAuthorizationOptional:
                case AuthenticationResult.FailedDualAuthorizationRequired:
                    return true;
            }

            return false;
        }

        private static bool SetBottomStatus(IAuthDataProviderStatus loginForm, AuthenticationResult ar)
        {
            // The null check comes before the lookup, so a null form throws even for a result that
            // has no table entry.
            if (loginForm == null)
            {
                throw new ArgumentNullException("loginForm", "Invalid target object must not be null)");
            }

            var pair = new KeyValuePair<Image, string>();
            bool found = GetPair(ar, ref pair);

            if (found)
            {
                // The interface takes the text first and the image second, the reverse of the
                // pair's Key/Value order.
                loginForm.SetBottomStatus(pair.Value, pair.Key);
            }

            return found;
        }

        public static string GetTopStatus(AuthenticationResult ar)
        {
            var pair = new KeyValuePair<Image, string>();
            // Returns empty both for unmapped results and for Success or Failed, whose stored text
            // is empty, so the caller sees the two cases alike.
            return GetPair(ar, ref pair) ? pair.Value : string.Empty;
        }

        /// <summary>
        /// forceUpdate is passed straight through to the form. SetStatus, the only caller shown,
        /// always passes true.
        /// </summary>
        private static bool SetTopStatus(IAuthDataProviderStatus loginForm, AuthenticationResult ar, bool forceUpdate)
        {
            if (loginForm == null)
            {
                throw new ArgumentNullException("loginForm", "Invalid target object must not be null)");
            }

            var pair = new KeyValuePair<Image, string>();
            bool found = GetPair(ar, ref pair);

            if (found)
            {
                loginForm.SetTopStatus(pair.Value, pair.Key, forceUpdate);
            }

            return found;
        }

        private static bool GetPair(AuthenticationResult ar, ref KeyValuePair<Image, string> pair)
        {
            // On a miss the ref argument keeps the default pair the caller created, with a null
            // image and null text, and the false result tells the caller not to use it.
            var found = resultToImageString.ContainsKey(ar);

            if (found)
            {
                pair = resultToImageString[ar];
            }

            return found;
        }

        /// <summary>
        /// This getter and the two image getters below read resources directly and bypass the
        /// table, so they do not depend on any AuthenticationResult.
        /// </summary>
        public static string GetNoConfigResource()
        {
            return Resources.Resources.BottomStatusText_NoLocalConfiguration;
        }

        public static Image GetServerNotOnlineImage()
        {
            return Resources.Resources.ServerNotOnline;
        }

        public static Image GetApplicationRestartedImage()
        {
            return Resources.Resources.ApplicationRestarted;
        }

        #endregion
    }
}
