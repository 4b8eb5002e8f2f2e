/*
 * Builds relay manager SDK services, passing each new one the same events-and-states service
 * factory that this factory received when it was constructed.
 */
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService;
using Ixdalin.Vms.SDK.Internal.ServerSdkContracts;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common;

namespace Ixdalin.Vms.ServerSDK
{
    internal class RelayManagerSdkServiceFactory : ISdkServiceFactory<IRelayManagerSdkService>
    {
        readonly IServiceFactory<IEventsAndStatesForSdk> eventsAndStatesServiceFactory;

        public RelayManagerSdkServiceFactory(IServiceFactory<IEventsAndStatesForSdk> eventsAndStatesServiceFactory) =>
            this.eventsAndStatesServiceFactory = eventsAndStatesServiceFactory;

        /// <summary>
        /// Each call creates a separate RelayManagerSdkService, because this factory keeps no
        /// created instance.
        /// </summary>
        public IRelayManagerSdkService CreateSdkService() =>
            new RelayManagerSdkService(eventsAndStatesServiceFactory);
    }
}
