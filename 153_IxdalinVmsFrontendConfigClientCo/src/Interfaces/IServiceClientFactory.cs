using Ixdalin.Vms.Shared.Communication.Client;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces
{
    /// <summary>Makes clients of the central server's WCF services for the logged-on user.</summary>
    public interface IServiceClientFactory
    {
        IClient<TWcfContract> Create<TWcfContract>(string endpointConfigName);
    }
}
