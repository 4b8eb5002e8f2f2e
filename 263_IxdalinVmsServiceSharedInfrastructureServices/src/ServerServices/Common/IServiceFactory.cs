namespace Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common
{
    /// <summary>
    /// Makes an instance of a server service, for use inside the server (for example a WCF
    /// service's implementation on behalf of a session).
    /// </summary>
    public interface IServiceFactory<out TService>
    {
        TService CreateService();
    }
}
