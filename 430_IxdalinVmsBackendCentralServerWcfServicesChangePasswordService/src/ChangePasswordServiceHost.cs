using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Server;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ChangePasswordService
{
    /// <summary>
    /// Hosts the change-password service (its endpoint in 213's app.config) on the server's user authentication, whose
    /// change without a session it calls.
    /// </summary>
    public class ChangePasswordServiceHost : StartAwareServiceHostMgr<ChangePasswordServiceImpl>
    {
        public ChangePasswordServiceHost(ISessionlessChangePassword userAuthentication)
        {
            UserAuthentication = userAuthentication;
        }

        internal static ISessionlessChangePassword UserAuthentication { get; private set; }
    }
}
