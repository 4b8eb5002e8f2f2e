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
    /// own, made as the proxy factory makes the proxy's.
    /// </summary>
    public class OpClientServerConnectionVerifier : IServerConnectionVerifier
    {
        private readonly int timeout;
        private readonly IVersionInformationService versionInformationClient;

        public OpClientServerConnectionVerifier(int timeout, ICentralServerProxy serverProxy, bool isMainServer)
        {
            this.timeout = timeout;
            versionInformationClient = new VersionInformationServiceClient(serverProxy, WcfClientFactory.CreateWcfClient<IVersionInformationService>(
                "VersionInformationClientEndPoint", serverProxy.ServerNameForConnection, serverProxy.GetVmsServicePortMapping()));
            IsMainServer = isMainServer;
        }

        public bool IsMainServer { get; }

        public bool IsServerReachable()
        {
            var check = Task.Run(() =>
            {
                try
                {
                    return versionInformationClient.GetServerVersion() != null;
                }
                catch (Exception e) when (e is CommunicationException || e is SocketException || e is TimeoutException)
                {
                    return false;
                }
            });
            return check.Wait(timeout) && check.Result;
        }
    }
}
