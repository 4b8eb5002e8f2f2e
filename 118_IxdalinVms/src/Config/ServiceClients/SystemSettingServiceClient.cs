/*
 * Fetches the central server's network adapter settings through a service client created for each
 * call, and offers the same call on a pool thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings;

namespace Ixdalin.Vms.Config.ServiceClients
{
    /// <summary>
    /// Reads the central server's network adapters through its system settings service (client endpoint
    /// "SystemSettingsService"), logged on as the configuration client's user.
    /// </summary>
    public class SystemSettingServiceClient : ISystemSettingsServiceClient
    {
        private const string EndpointName = "SystemSettingsService";
        private readonly IServiceClientFactory serviceClientFactory;

        public SystemSettingServiceClient(IServiceClientFactory serviceClientFactory)
        {
            this.serviceClientFactory = serviceClientFactory;
        }

        public List<NetworkAdapterConfigurationData> GetNetworkAdapterConfigurations()
        {
            using (var client = serviceClientFactory.Create<ISystemSettingsService>(EndpointName))
            {
                // The client is disposed after each call; a null reply gives null rather than an
                // empty list.
                return client.Session.CallOperation(service => service.GetNetworkAdapterConfigurations())?.ToList();
            }
        }

        public Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurationsAsync()
        {
            // Task.Run only moves the blocking call to a pool thread; errors surface when the task
            // is awaited.
            return Task.Run(() => GetNetworkAdapterConfigurations());
        }
    }
}
