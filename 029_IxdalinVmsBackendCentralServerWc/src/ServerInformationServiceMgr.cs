/*
 * Hosts the server information WCF service as a start-aware module. InitializeModule opens a
 * ServiceHost for the service type, StartModule passes the broker, product name dictionary and
 * time service settings provider to the service's static Initialize, and ShutdownModule closes the
 * host. Requests served before StartModule has run see the service's default values, such as an
 * empty server id.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using ObjectRepository;
using System.ServiceModel;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.TimeService;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation
{
    public class ServerInformationServiceMgr : IStartAware
    {
        #region Variables
        private ServiceHost serviceHost;

        private readonly ObjectBroker currentBroker;

        private readonly Dictionary<string, string> productNameResourceIdDictionary;
        private readonly ITimeServiceSettingsProvider timeServiceSettingsProvider;
        #endregion Variables

        public ServerInformationServiceMgr(ObjectBroker currentBroker, ITimeServiceSettingsProvider timeServiceSettingsProvider, Dictionary<string, string> productNameResourceIdDictionary)
        {
            this.currentBroker = currentBroker;
            this.productNameResourceIdDictionary = productNameResourceIdDictionary;
            this.timeServiceSettingsProvider = timeServiceSettingsProvider;
        }

        #region IStartAware interface
        public void StopModule(StartContext context) {}

        public void StartModule(StartContext context)
        {
            ServerInformationService.Initialize(currentBroker, productNameResourceIdDictionary, timeServiceSettingsProvider);
        }

        public void InitializeModule()
        {
            // No base addresses are passed, so endpoints come from the application's WCF
            // configuration.
            serviceHost = new ServiceHost(typeof(ServerInformationService));
            serviceHost.Open();
        }

        public void ShutdownModule()
        {
            if (serviceHost != null)
            {
                if (serviceHost.State != CommunicationState.Closed)
                {
                    serviceHost.Close();
                }
            }
            // Cleared even when the host was already closed, so repeated shutdown calls do
            // nothing.
            serviceHost = null;
        }
        #endregion
    }
}
