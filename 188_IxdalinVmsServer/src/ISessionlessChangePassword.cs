using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// Changing a user's password without a session, e.g. when the logon was refused because the password must change.
    /// </summary>
    public interface ISessionlessChangePassword
    {
        ChangePasswordResult ChangePassword(string userName, string oldPassword, string newPassword);
    }
}
