using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService
{
    /// <summary>
    /// Makes the data access service of the caller of the running operation (its session, user and
    /// user group), for the server's other services.
    /// </summary>
    public class DataAccessServiceFactory : IServiceFactory<IDataAccessService>
    {
        public IDataAccessService CreateService()
        {
            return DataAccessServiceImpl.OnBehalfOf(WcfAuthenticationData.Current);
        }
    }
}
