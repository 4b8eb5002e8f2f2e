/*
 * Declares the channel operations the authentication service relies on: a connection-lost event,
 * the current session store, security contexts per host, the caller's remote URI and connection
 * release.
 */
using System;
using System.Collections;
using Belikov.GenuineChannels.TransportContext;

namespace Ixdalin.Vms.Server
{
    public interface IChannelUtility
    {
        event EventHandler<ConnectionLostEventArgs> ConnectionLost;

        ISessionSupport CurrentSession
        {
            get;
        }

        ArrayList GetKnownSecurityContexts(HostInformation hostInformation);

        string FetchCurrentRemoteUri();

        bool ReleaseConnection(HostInformation hostInformation);
    }
}
