using System.Security;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.ChangePassword
{
    /// <summary>
    /// Describes the change password api
    /// </summary>
    public interface IChangePassword
    {

        /// <summary>
        /// Changes the password of the current user
        /// </summary>
        /// <param name="oldPassword">The current user's old password.</param>
        /// <param name="newPassword">The current user's new password.</param>
        /// <exception cref="Ixdalin.Vms.Client.OpClient.ChangePassword.Exceptions.WrongPasswordTooManyTimesException">User provided wrong password too many times. Account is locked</exception>
        /// <exception cref="Ixdalin.Vms.Client.OpClient.ChangePassword.Exceptions.PasswordIncorrectException">User provided wrong password
        /// </exception>
        /// <exception cref="Ixdalin.Vms.Client.OpClient.ChangePassword.Exceptions.PasswordNotCompliantException">The new password is not compliant with password rules
        /// </exception>
        void ChangeIt(SecureString oldPassword, SecureString newPassword);
    }
}
