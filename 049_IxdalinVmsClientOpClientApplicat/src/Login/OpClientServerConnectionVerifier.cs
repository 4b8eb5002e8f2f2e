namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    using System;
    using System.Net.Sockets;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Ixdalin.Vms.Client.Shared.Authentication;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using Ixdalin.Vms.Shared.Communication.WcfClient;
    using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;

    /// <summary>
    /// The server answers when its version service tells its version within the timeout (milliseconds). The check
    /// runs before the log-on, while the server's proxy holds no clients yet: it asks through a version client of its
    /// own, made as the proxy factory makes the proxy's, first with the dialog, on its thread (Mono's configuration is
    /// not safe to read for the first time from the check's thread while the dialog reads it for the log-on), and
    /// again after a check that failed (under Mono a channel that failed takes its channel factory down with it).
    /// </summary>
    public class OpClientServerConnectionVerifier : IServerConnectionVerifier
    {
        private readonly int timeout;
        private readonly ICentralServerProxy serverProxy;
        private IVersionInformationService versionInformationClient;

        public OpClientServerConnectionVerifier(int timeout, ICentralServerProxy serverProxy, bool isMainServer)
        {
            this.timeout = timeout;
            this.serverProxy = serverProxy;
            versionInformationClient = CreateVersionClient();
            IsMainServer = isMainServer;
        }

        public bool IsMainServer { get; }

        public bool IsServerReachable()
        {
            var client = versionInformationClient;
            var check = Task.Run(() =>
            {
                try
                {
                    return client.GetServerVersion() != null;
                }
                catch (Exception e) when (e is CommunicationException || e is SocketException || e is TimeoutException || e is ObjectDisposedException)
                {
                    return false;
                }
            });
            bool reachable = check.Wait(timeout) && check.Result;
            if (!reachable)
            {
                versionInformationClient = CreateVersionClient();
            }

            return reachable;
        }

        private IVersionInformationService CreateVersionClient()
        {
            return new VersionInformationServiceClient(serverProxy, WcfClientFactory.CreateWcfClient<IVersionInformationService>(
                "VersionInformationClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()));
        }
    }
}
