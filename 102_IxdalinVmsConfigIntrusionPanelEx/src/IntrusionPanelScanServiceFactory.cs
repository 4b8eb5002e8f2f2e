using Ixdalin.Configuration;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.IntrusionPanelScan;

namespace Ixdalin.Vms.Config.IntrusionPanelExtensions
{
    /// <summary>
    /// Makes clients of the central server's intrusion panel scan service (endpoint "IntrusionPanelScanService" on the
    /// server the configuration client is logged on at), logged on with the host's first credentials as the
    /// configuration client logs on.
    /// </summary>
    public class IntrusionPanelScanServiceFactory
    {
        private const string EndpointName = "IntrusionPanelScanService";
        private readonly AuthenticationData authenticationData;

        private sealed class CredentialProvider : ICredentialProvider
        {
            public CredentialProvider(UserCredentials credentials)
            {
                Credentials = credentials;
            }

            public UserCredentials Credentials { get; private set; }
            public bool HasInvalidUserCredentials { get; set; }
            public AuthApplicationType ApplicationType => AuthApplicationType.ManagementClient;
        }

        public IntrusionPanelScanServiceFactory(AuthenticationData authenticationData)
        {
            this.authenticationData = authenticationData;
        }

        public IClient<IIntrusionPanelScanService> Create()
        {
            var credentials = authenticationData[0];
            return WcfClientFactory.CreateAuthenticatedWcfClient<IIntrusionPanelScanService>(
                new CredentialProvider(new PasswordUserCredentials(credentials.UserName, credentials.Password)), EndpointName, ConfigurationMode.RemoteIp);
        }
    }
}
