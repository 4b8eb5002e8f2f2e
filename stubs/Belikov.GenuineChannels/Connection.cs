// Stand-in for Belikov.GenuineChannels: the connection manager of a transport context. Releasing a host forgets it
// and the values of its session, so the next call to or from it opens a new session (ConnectionOpened, NewSession).
// The sockets themselves stay in the wrapped TcpChannel's connection pool, which has no call to close them; no event
// is raised for a release.
using System;
using Belikov.GenuineChannels.Logbook;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels.Connection
{
    /// <summary>Which connections to release; every value releases all connections of the host.</summary>
    public enum GenuineConnectionType
    {
        All,
        Any,
    }

    public class ConnectionManager
    {
        private readonly ITransportContext context;

        internal ConnectionManager(ITransportContext context)
        {
            this.context = context;
        }

        /// <summary>Releases the connections of the host, or of every known host if it is null.</summary>
        public void ReleaseConnections(HostInformation hostInformation, GenuineConnectionType genuineConnectionType, Exception reason)
        {
            HostInformation[] hosts = hostInformation == null ? context.KnownHosts.GetKnownHosts() : new[] { hostInformation };
            foreach (HostInformation host in hosts)
            {
                if (context.KnownHosts.Remove(host))
                    GenuineLoggingServices.Write("Connection", "Released " + host + ": " + reason?.Message);
            }
        }
    }
}
