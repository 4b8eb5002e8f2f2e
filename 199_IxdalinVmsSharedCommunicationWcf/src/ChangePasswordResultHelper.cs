using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using ChangePasswordService = Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    /// <summary>
    /// Maps service password-change results to core results; any value without a case becomes
    /// Unknown.
    /// </summary>
    public static class ChangePasswordResultHelper
    {
        public static ChangePasswordResult ConvertToCoreChangePasswordResult(ChangePasswordService.ChangePasswordResult webServiceChangePasswordResult)
        {
            switch (webServiceChangePasswordResult)
            {
                case ChangePasswordService.ChangePasswordResult.Unknown:
                    return ChangePasswordResult.Unknown;
                case ChangePasswordService.ChangePasswordResult.Success:
                    return ChangePasswordResult.Success;
                case ChangePasswordService.ChangePasswordResult.PasswordTooShort:
                    return ChangePasswordResult.PasswordTooShort;
                case ChangePasswordService.ChangePasswordResult.PasswordAlreadyInHistory:
                    return ChangePasswordResult.PasswordAlreadyInHistory;
                case ChangePasswordService.ChangePasswordResult.PasswordTooShortForIPhone:
                    return ChangePasswordResult.PasswordTooShortForIPhone;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewDigits:
                    return ChangePasswordResult.PasswordTooFewDigits;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewUppercase:
                    return ChangePasswordResult.PasswordTooFewUppercase;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewLowercase:
                    return ChangePasswordResult.PasswordTooFewLowercase;
                case ChangePasswordService.ChangePasswordResult.PasswordTooFewSpecialCharacters:
                    return ChangePasswordResult.PasswordTooFewSpecialCharacters;
                case ChangePasswordService.ChangePasswordResult.WrongOldPassword:
                    return ChangePasswordResult.WrongOldPassword;
                case ChangePasswordService.ChangePasswordResult.PasswordContainsUserName:
                    return ChangePasswordResult.PasswordContainsUserName;
                default:
                    return ChangePasswordResult.Unknown;
            }
        }
    }
}
