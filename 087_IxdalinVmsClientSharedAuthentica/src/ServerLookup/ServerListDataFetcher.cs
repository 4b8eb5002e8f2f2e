using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading;
using Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using log4net;
using AuthApplicationType = Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService.AuthApplicationType;

namespace Ixdalin.Vms.Client.Shared.Authentication.ServerLookup
{
    public class ServerListDataAvailableEventArgs : EventArgs
    {
        public ServerListDataAvailableEventArgs(ServerListData serverListData)
        {
            ServerListData = serverListData;
        }

        public ServerListData ServerListData { get; }
    }

    public class AuthenticationErrorEventArgs : EventArgs
    {
        public AuthenticationErrorEventArgs(AuthenticationResult authenticationResult)
        {
            AuthenticationResult = authenticationResult;
        }

        public AuthenticationResult AuthenticationResult { get; }
    }

    /// <summary>
    /// Fetches the server list of an enterprise management server on a worker thread, logged on
    /// with the user of the management server. The result comes as one of the events
    /// ServerListDataAvailable, AuthenticationError or ConnectionBrocken, then ConnectionClosed.
    /// </summary>
    public class ServerListDataFetcher
    {
        internal const string ServerLookupServiceClientEndPoint = "ServerLookupServiceClientEndPoint";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerListDataFetcher));
        private readonly ManagementServer managementServer;
        private readonly AuthApplicationType authApplicationType;

        public ServerListDataFetcher(ManagementServer managementServer, AuthApplicationType authApplicationType)
        {
            this.managementServer = managementServer;
            this.authApplicationType = authApplicationType;
        }

        public event EventHandler<AuthenticationErrorEventArgs> AuthenticationError;

        public event EventHandler ConnectionBrocken;

        public event EventHandler ConnectionClosed;

        public event EventHandler<ServerListDataAvailableEventArgs> ServerListDataAvailable;

        public string ServerName
        {
            get { return managementServer.PrivateAddress; }
        }

        public void GetServerListDataAsynchronously()
        {
            ThreadPool.QueueUserWorkItem(state => GetServerListData());
        }

        private void GetServerListData()
        {
            try
            {
                var credentialProvider = new CredentialProvider(
                    new PasswordUserCredentials(managementServer.UserName, managementServer.Password),
                    AuthenticationTypeConverter.ConvertToRemoting(authApplicationType));
                using (var client = WcfClientFactory.CreateAuthenticatedWcfClient<IServerLookupService>(credentialProvider, ServerLookupServiceClientEndPoint, managementServer.PrivateAddress))
                {
                    var serverListData = client.Session.CallOperation(service => service.GetServerListData());
                    ServerListDataAvailable?.Invoke(this, new ServerListDataAvailableEventArgs(serverListData));
                }
            }
            catch (MessageSecurityException e)
            {
                Logger.Info("Log-on to the management server failed.", e);
                AuthenticationError?.Invoke(this, new AuthenticationErrorEventArgs(ClientCredentialsHelper.GetAuthenticationResult(e).ConvertToCoreAuthenticationResult()));
            }
            catch (CommunicationException e)
            {
                Logger.Info("Fetching the server list failed.", e);
                ConnectionBrocken?.Invoke(this, EventArgs.Empty);
            }
            catch (TimeoutException e)
            {
                Logger.Info("Fetching the server list timed out.", e);
                ConnectionBrocken?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                ConnectionClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        private class CredentialProvider : ICredentialProvider
        {
            public CredentialProvider(UserCredentials credentials, Core.AuthApplicationType applicationType)
            {
                Credentials = credentials;
                ApplicationType = applicationType;
            }

            public UserCredentials Credentials { get; }

            public bool HasInvalidUserCredentials { get; set; }

            public Core.AuthApplicationType ApplicationType { get; }
        }
    }
}
