/*
 * The relay manager's SDK service; it keeps the factory for the events-and-states service client
 * it is given and offers no calls of its own.
 */
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService;
using Ixdalin.Vms.SDK.Internal.ServerSdkContracts;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common;

namespace Ixdalin.Vms.ServerSDK
{
    /// <summary>
    /// The relay manager's service on the events-and-states service.
    /// </summary>
    internal class RelayManagerSdkService : IRelayManagerSdkService
    {
        private readonly IServiceFactory<IEventsAndStatesForSdk> eventsAndStatesServiceFactory;

        public RelayManagerSdkService(IServiceFactory<IEventsAndStatesForSdk> eventsAndStatesServiceFactory)
        {
            this.eventsAndStatesServiceFactory = eventsAndStatesServiceFactory;
        }
    }
}
