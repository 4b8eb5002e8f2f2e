using System;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;

namespace Ixdalin.Vms.Frontend.OpClient.Remoting
{
    /// <summary>
    /// The operator client's remoting: the client channel to the main server (created with the
    /// main server, deleted with it) and objects the server publishes without a session, such as
    /// the no-touch deployment service.
    /// </summary>
    public class OpClientRemotingService : RemotingServiceBisProxyBehavior
    {
        public OpClientRemotingService()
        {
            Initialize();
        }

        /// <summary>
        /// The object published under remotedName at hostUri (e.g. "tcp://server:14003/").
        /// </summary>
        public new object GetUnauthenticatedObject(Type remotedType, string hostUri, string remotedName)
        {
            return Activator.GetObject(remotedType, hostUri + remotedName);
        }
    }
}
