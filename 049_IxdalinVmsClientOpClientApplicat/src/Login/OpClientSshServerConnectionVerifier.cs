/*
 * Checks a server by opening a TCP connection to the host named in its server name URI. It waits
 * at most the timeout, in milliseconds, and counts the server reachable only if the connection is
 * then open.
 */
namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    using System;
    using System.Net.Sockets;
    using Ixdalin.Vms.Client.Shared.Authentication;
    using Ixdalin.Vms.Frontend.OpClient.Communication;

    /// <summary>
    /// A server reached over SSH ("ssh://host[:port]") answers when its SSH port takes a connection within the
    /// timeout (milliseconds).
    /// </summary>
    public class OpClientSshServerConnectionVerifier : IServerConnectionVerifier
    {
        private const int SshPort = 22;
        private readonly ICentralServerProxyInfo serverProxyInfo;
        private readonly int timeout;

        public OpClientSshServerConnectionVerifier(ICentralServerProxyInfo serverProxyInfo, int timeout)
        {
            this.serverProxyInfo = serverProxyInfo;
            this.timeout = timeout;
        }

        public bool IsServerReachable()
        {
            // ServerName must be an absolute URI. Otherwise the constructor throws
            // UriFormatException, which is not caught here.
            var uri = new Uri(serverProxyInfo.ServerName);
            using (var client = new TcpClient())
            {
                try
                {
                    return client.ConnectAsync(uri.Host, uri.Port > 0 ? uri.Port : SshPort).Wait(timeout) && client.Connected;
                }
                catch (AggregateException)
                {
                    return false;
                }
            }
        }
    }
}
