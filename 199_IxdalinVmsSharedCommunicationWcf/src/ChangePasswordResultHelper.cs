/*
 * Folds the service's detailed password-change results into fewer core results. All the
 * character-class and complexity checks become NewPasswordComplexityCheckFailed, and both length
 * checks become NewPasswordTooShort. The detail of which rule failed is dropped here, so a caller
 * that needs it must inspect the service value itself.
 */
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using ChangePasswordService = Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    /// <summary>
    /// Maps service password-change results to the core results the change-password dialogs show a
    /// message for (087's ChangePasswordStatusToErrorNotifier); any value without a case becomes
    /// Unknown.
    /// </summary>
    public static class ChangePasswordResultHelper
    {
        /// <summary>
        /// Unlike the authentication result helper, this is not an extension method. Several
        /// service values share one core value, so the mapping cannot be inverted.
        /// </summary>
        public static ChangePasswordResult ConvertToCoreChangePasswordResult(ChangePasswordService.ChangePasswordResult webServiceChangePasswordResult)
        {
            switch (webServiceChangePasswordResult)
            {
                case ChangePasswordService.ChangePasswordResult.Unknown:
                    return ChangePasswordResult.Unknown;
                case ChangePasswordService.ChangePasswordResult.Success:
                    return ChangePasswordResult.Success;
                case ChangePasswordService.ChangePasswordResult.PasswordTooShort:
                    return ChangePasswordResult.NewPasswordTooShort;
                // A password found in the history is reported as NewPasswordSameAsOld, whichever
                // earlier password it matched.
                case ChangePasswordService.ChangePasswordResult.PasswordAlreadyInHistory:
                    return ChangePasswordResult.NewPasswordSameAsOld;
                // The phone-specific length rule shares NewPasswordTooShort with the general
                // length rule, so callers cannot tell which limit was missed.
                case ChangePasswordService.ChangePasswordResult.PasswordTooShortForIPhone:
                    return ChangePasswordResult.NewPasswordTooShort;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewDigits:
                    return ChangePasswordResult.NewPasswordComplexityCheckFailed;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewUppercase:
                    return ChangePasswordResult.NewPasswordComplexityCheckFailed;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewLowercase:
                    return ChangePasswordResult.NewPasswordComplexityCheckFailed;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewSpecialCharacters:
                    return ChangePasswordResult.NewPasswordComplexityCheckFailed;
                // WrongOldPassword is the only service value reported as CurrentPasswordIncorrect.
                case ChangePasswordService.ChangePasswordResult.WrongOldPassword:
                    return ChangePasswordResult.CurrentPasswordIncorrect;
                case ChangePasswordService.ChangePasswordResult.PasswordContainsUserName:
                    return ChangePasswordResult.PasswordContainsUserName;
                case ChangePasswordService.ChangePasswordResult.PasswordNotComplexEnough:
                    return ChangePasswordResult.NewPasswordComplexityCheckFailed;
                default:
                    return ChangePasswordResult.Unknown;
            }
        }
    }
}
