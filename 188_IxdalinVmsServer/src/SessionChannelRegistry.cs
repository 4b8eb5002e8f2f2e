/*
 * Maps session ids to their WCF channels under one lock, so ending a session means aborting its
 * channel.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// The WCF channels of the open sessions by session id; closing a session's channel ends that client's session.
    /// </summary>
    public class SessionChannelRegistry : ISessionChannelRegistry
    {
        private readonly Dictionary<string, IContextChannel> channels = new Dictionary<string, IContextChannel>();

        public void Register(string sessionId, IContextChannel channel)
        {
            lock (channels)
            {
                // Registering an id that is already present replaces its channel.
                channels[sessionId] = channel;
            }
        }

        public void UnRegister(string sessionId)
        {
            lock (channels)
            {
                channels.Remove(sessionId);
            }
        }

        public void CloseChannel(string sessionId)
        {
            IContextChannel channel;
            lock (channels)
            {
                if (!channels.TryGetValue(sessionId, out channel))
                {
                    // An unknown or already removed id is ignored.
                    return;
                }
            }
            // Aborted outside the lock so other sessions are not blocked meanwhile; the entry
            // stays until UnRegister.
            channel.Abort();
        }
    }
}
