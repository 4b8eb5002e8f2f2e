using System.ServiceModel;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Defines a factory of server services clients.
    /// </summary>
    public interface IClientFactory
    {
        /// <summary>
        /// Creates system settings client.
        /// </summary>
        /// <param name="serverProxyInfo">Server name.</param>
        /// <returns>System settings service client.</returns>
        ISystemSettingsClient CreateSystemSettingsClient(ICentralServerProxyInfo serverProxyInfo);
    }
}
