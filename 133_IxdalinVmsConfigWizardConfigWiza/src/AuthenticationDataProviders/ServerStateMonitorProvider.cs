/*
 * The provider builds a single monitor in its constructor and returns that same instance on every
 * call. The remote address and the started or stopped state are therefore shared by all callers.
 * IsAlive probes afresh on each read by opening a TCP connection to the remote address and port.
 * It is false while monitoring is stopped.
 */
using System.Net.Sockets;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.AuthenticationDataProviders
{
    /// <summary>
    /// Hands out the one monitor of the central server the wizard configures: the server counts as alive while it
    /// takes connections on the given port (its repository service, which the wizard logs on to).
    /// </summary>
    public class ServerStateMonitorProvider : IServerStateMonitorProvider
    {
        private readonly ServerStateMonitor monitor;

        public ServerStateMonitorProvider(int port)
        {
            monitor = new ServerStateMonitor(port);
        }

        public IRemoteServerStateMonitor GetServerStateMonitor()
        {
            return monitor;
        }

        private sealed class ServerStateMonitor : IRemoteServerStateMonitor
        {
            /// <summary>
            /// Milliseconds IsAlive waits for the connect.
            /// </summary>
            private const int ConnectTimeout = 2000;
            private readonly int port;
            private string remoteIp;

            public ServerStateMonitor(int port)
            {
                this.port = port;
            }

            public bool IsMonitoring { get; private set; }

            public bool IsAlive
            {
                get
                {
                    if (!IsMonitoring)
                    {
                        return false;
                    }

                    using (var client = new TcpClient())
                    {
                        try
                        {
                            // Wait returns false after the timeout. A refused or failed connect
                            // faults the task, which Wait rethrows as AggregateException. Either
                            // way the probe reads false and the using block disposes the client.
                            return client.ConnectAsync(remoteIp, port).Wait(ConnectTimeout) && client.Connected;
                        }
                        catch (System.AggregateException)
                        {
                            return false;
                        }
                    }
                }
            }

            public string GetRemoteIp()
            {
                return remoteIp;
            }

            public void SetRemoteIp(string ip)
            {
                remoteIp = ip;
            }

            public void StartMonitoring()
            {
                IsMonitoring = true;
            }

            public void StopMonitoring()
            {
                IsMonitoring = false;
            }
        }
    }
}
