/*
 * Creates a new SystemSettingsClient for the given server proxy info on each call and returns it
 * as ISystemSettingsClient.
 */
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    public class ClientFactory : IClientFactory
    {
        public ISystemSettingsClient CreateSystemSettingsClient(ICentralServerProxyInfo serverProxyInfo)
        {
            return new SystemSettingsClient(serverProxyInfo);
        }
    }
}
