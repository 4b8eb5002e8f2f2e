using System.ServiceModel;
using Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService;
using Core = Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ChangePasswordService
{
    /// <summary>
    /// Changes a user's password through the user authentication, which checks the old password and the user group's
    /// password rules and logs the change. A result the contract has no name for is Unknown.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ChangePasswordServiceImpl : IChangePasswordService
    {
        public ChangePasswordResult ChangePassword(string userName, string oldPassword, string newPassword)
        {
            switch (ChangePasswordServiceHost.UserAuthentication.ChangePassword(userName, oldPassword, newPassword))
            {
                case Core.ChangePasswordResult.Ok:
                    return ChangePasswordResult.Success;
                case Core.ChangePasswordResult.WrongOldPassword:
                    return ChangePasswordResult.WrongOldPassword;
                case Core.ChangePasswordResult.NewPasswordTooShort:
                    return ChangePasswordResult.PasswordTooShort;
                case Core.ChangePasswordResult.NewPasswordUsedTooRecently:
                    return ChangePasswordResult.PasswordAlreadyInHistory;
                case Core.ChangePasswordResult.NewPasswordTooWeak:
                    return ChangePasswordResult.PasswordNotComplexEnough;
                default:
                    return ChangePasswordResult.Unknown;
            }
        }
    }
}
