using System.Security;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService;
using ChangePasswordResult = Ixdalin.Vms.Core.ChangePasswordResult;
using ServiceChangePasswordResult = Ixdalin.Vms.Shared.WebServices.Contracts.ChangePasswordService.ChangePasswordResult;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Client of the main server's change-password service, which needs no logon (the log-on may have been refused
    /// because the password must change). An unreachable server gives CoreServerNotAvailable.
    /// </summary>
    public sealed class ChangePasswordClient : SingleSiteClient<IChangePasswordService, IChangePasswordClient>, IChangePasswordClient
    {
        public ChangePasswordClient(ICentralServerProxyInfo parent, IClient<IChangePasswordService> communicationClient)
            : base(parent, communicationClient)
        {
        }

        /// <summary>The server serves the change when its change-password service answers.</summary>
        public bool IsChangePasswordOperationSupported(ICentralServerProxy centralServerProxy)
        {
            return Client.Session.CheckConnection();
        }

        public ChangePasswordResult ChangePassword(string userName, SecureString oldPassword, SecureString newPassword)
        {
            ServiceChangePasswordResult result;
            if (!Client.Session.TryCallOperation(service => service.ChangePassword(userName,
                    SecureStringUtils.SecureStringToString(oldPassword), SecureStringUtils.SecureStringToString(newPassword)), out result))
            {
                return ChangePasswordResult.CoreServerNotAvailable;
            }

            return ChangePasswordResultHelper.ConvertToCoreChangePasswordResult(result);
        }
    }
}
