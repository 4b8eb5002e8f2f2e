using System.Security;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Changes a user's password at the main server.
    /// </summary>
    public interface IChangePasswordClient
    {
        bool IsChangePasswordOperationSupported(ICentralServerProxy centralServerProxy);

        ChangePasswordResult ChangePassword(string userName, SecureString oldPassword, SecureString newPassword);
    }
}
