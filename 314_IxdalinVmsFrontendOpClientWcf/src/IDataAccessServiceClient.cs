using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// The authenticated data connection to a server, as the server proxies use it.
    /// </summary>
    public interface IDataAccessServiceClient
    {
        AuthenticatedSessionInfo AuthenticatedSessionInfo { get; }

        AuthenticationResult ConnectAndAuthenticate();

        AuthenticationGroupEntity GetLoggedInUsersGroup();
    }
}
