/*
 * Translates a ChangePasswordResult into an image and a localized message and passes them to an
 * IChangePasswordErrorNotifier. The static constructor fills one lookup table once per process.
 * SendStatusToNotifier reads that table and, for any result it does not contain, logs an error and
 * shows a generic message instead.
 */
using System.Collections.Generic;
using System.Drawing;
using Ixdalin.Vms.Client.Shared.Authentication.Resources;
using Ixdalin.Vms.Core;
using log4net;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// Provides a helper class that can be used to connect a "change pwd result" to an error notifier.
    /// </summary>
    public static class ChangePasswordStatusToErrorNotifier
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ChangePasswordStatusToErrorNotifier));
        /// <summary>
        /// Each entry's Key is the status image and its Value the text; the order is swapped when
        /// passed to ShowErrorMessage, which takes the text first.
        /// </summary>
        private static Dictionary<ChangePasswordResult, KeyValuePair<Image, string>> resultToImageString;

        static ChangePasswordStatusToErrorNotifier()
        {
            // Dictionary.Add throws on a repeated key, so adding a result twice here would make
            // the type initializer fail and every later use of this class throw.
            resultToImageString = new Dictionary<ChangePasswordResult, KeyValuePair<Image, string>>();
            resultToImageString.Add(ChangePasswordResult.LastError, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdNone));
            // Ok maps to no image and empty text, so sending it clears the notifier's status line
            // instead of showing an error.
            resultToImageString.Add(ChangePasswordResult.Ok, new KeyValuePair<Image, string>(null, string.Empty));

            resultToImageString.Add(ChangePasswordResult.CurrentPasswordIncorrect, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorPasswordIncorrect));
            resultToImageString.Add(ChangePasswordResult.NoPermissionInGroup, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorNoPermission));
            resultToImageString.Add(ChangePasswordResult.ExternalUser, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorExternalUser));
            resultToImageString.Add(ChangePasswordResult.UserGroupTypeIsNotNormal, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorWrongUserGroupType));
            resultToImageString.Add(ChangePasswordResult.NewPasswordSameAsOld, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorFormerPwd));
            resultToImageString.Add(ChangePasswordResult.NewPasswordTooShort, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorLength));
            resultToImageString.Add(ChangePasswordResult.NewPasswordComplexityCheckFailed, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorComplexity));
            resultToImageString.Add(ChangePasswordResult.AccountDisabled, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorAccountDisabled));

            // WrongPassword uses the ChangePwdErrorWrongPasswordTooManyTimes text, distinct from
            // the text used for CurrentPasswordIncorrect.
            resultToImageString.Add(ChangePasswordResult.WrongPassword, new KeyValuePair<Image, string>(Resources.Resources.WrongPassword, Resources.Resources.ChangePwdErrorWrongPasswordTooManyTimes));

            // core errors
            resultToImageString.Add(ChangePasswordResult.CoreServerNotAvailable, new KeyValuePair<Image, string>(Resources.Resources.OtherAuthenticationError, Resources.Resources.ChangePwdErrorServerNotReachable));
            // Core errors use images other than WrongPassword: an unreachable server gets
            // OtherAuthenticationError and a version mismatch gets WrongVersion.
            resultToImageString.Add(ChangePasswordResult.DifferentVersion, new KeyValuePair<Image, string>(Resources.Resources.WrongVersion, Resources.Resources.ChangePwdErrorIncompatibleVersion));
        }

        /// <summary>
        /// Sends error information based on the authentication result to the notifier.
        /// </summary>
        /// <param name="result">The authentication result to send</param>
        /// <param name="notifier">The notifier for the error.</param>
        public static void SendStatusToNotifier(ChangePasswordResult result, IChangePasswordErrorNotifier notifier)
        {
            // Example: NewPasswordTooShort is found and yields the WrongPassword image with the
            // ChangePwdErrorLength text; a result value missing from the table takes the else
            // branch.
            if (resultToImageString.ContainsKey(result))
            {
                var imageStringKV = resultToImageString[result];
                // The DialogResult returned by the notifier is ignored.
                notifier.ShowErrorMessage(imageStringKV.Value, imageStringKV.Key);
            }
            else
            {
                // Every unmapped result ends here, whatever its meaning, and the user sees
                // ChangePwdErrorOther.
                Logger.Error("ChangePassword returned an unexpected error code!");
                notifier.ShowErrorMessage(Resources.Resources.ChangePwdErrorOther, Resources.Resources.WrongPassword);
            }
        }
    }
}
