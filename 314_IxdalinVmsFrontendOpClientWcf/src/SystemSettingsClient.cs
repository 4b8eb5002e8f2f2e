/*
 * Gives the operator client one server's system settings service. The constructor builds an
 * authenticated WCF client from the proxy's credential provider and connection name, and every
 * call runs through that client's session.
 */
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// The system settings service ("SystemSettingsService" endpoint) of the given server, opened with its user.
    /// </summary>
    public sealed class SystemSettingsClient : SingleSiteClient<ISystemSettingsService, ISystemSettingsClient>, ISystemSettingsClient
    {
        public SystemSettingsClient(ICentralServerProxyInfo parent)
            : base(parent, WcfClientFactory.CreateAuthenticatedWcfClient<ISystemSettingsService>(parent.CredentialProvider, "SystemSettingsService", parent.ServerNameForConnection))
        {
        }

        public string GetComputerName()
        {
            // Asks the server through the session and returns its answer unchanged; unlike the
            // try-style calls, no fallback value is supplied here.
            return Client.Session.CallOperation(service => service.GetComputerName());
        }
    }
}
