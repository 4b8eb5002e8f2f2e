using Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Config.ServiceClients
{
    /// <summary>
    /// Represents an interface to communicate with system setting service Server
    /// </summary>
    public interface ISystemSettingsServiceClient
    {
        /// <summary>
        /// Returns the network adapter information
        /// </summary>
        List<NetworkAdapterConfigurationData> GetNetworkAdapterConfigurations();
        /// <summary>
        /// Returns the network adapter information
        /// </summary>
        Task<List<NetworkAdapterConfigurationData>> GetNetworkAdapterConfigurationsAsync();
    }
}
