using System;
using System.ServiceModel;
using Ixdalin.Vms.Server;
using log4net;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    /// <summary>
    /// Base of the central server's session-bound WCF service instances. An authenticated instance
    /// takes its session out of the escrow the password validator put it in and registers the
    /// calling channel under the session id, so that the session's channel can be closed by id
    /// (for example when the session is removed); the registration ends when the channel closes.
    /// An empty session id (per-call services, instances on behalf of another caller) registers nothing.
    /// </summary>
    public abstract class ServiceBaseImpl
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServiceBaseImpl));

        protected ServiceBaseImpl(ISessionChannelRegistry sessionChannelRegistry, string sessionId, bool isAuthenticatedInstance)
        {
            if (!isAuthenticatedInstance || string.IsNullOrEmpty(sessionId))
            {
                return;
            }

            SessionEscrowAgent.GetInstance()?.TryReleaseSessionFromEscrow(sessionId, out _);

            var channel = OperationContext.Current?.Channel;
            if (sessionChannelRegistry == null || channel == null)
            {
                return;
            }

            sessionChannelRegistry.Register(sessionId, channel);
            EventHandler unregister = null;
            unregister = (sender, e) =>
            {
                channel.Closed -= unregister;
                channel.Faulted -= unregister;
                Logger.DebugFormat("Channel of session {0} ended", sessionId);
                sessionChannelRegistry.UnRegister(sessionId);
            };
            channel.Closed += unregister;
            channel.Faulted += unregister;
        }
    }
}
