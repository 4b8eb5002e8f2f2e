namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    using System;
    using System.Net.Sockets;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Ixdalin.Vms.Client.Shared.Authentication;
    using Ixdalin.Vms.Frontend.OpClient.Communication;

    /// <summary>
    /// The server answers when its version service tells its version within the timeout (milliseconds).
    /// </summary>
    public class OpClientServerConnectionVerifier : IServerConnectionVerifier
    {
        private readonly int timeout;
        private readonly ICentralServerProxy serverProxy;

        public OpClientServerConnectionVerifier(int timeout, ICentralServerProxy serverProxy, bool isMainServer)
        {
            this.timeout = timeout;
            this.serverProxy = serverProxy;
            IsMainServer = isMainServer;
        }

        public bool IsMainServer { get; }

        public bool IsServerReachable()
        {
            var check = Task.Run(() =>
            {
                try
                {
                    Version version;
                    return serverProxy.TryGetServerVersion(out version);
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
