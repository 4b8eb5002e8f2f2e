/*
 * Declares registering, removing and closing service channels keyed by session id.
 */
using System.ServiceModel;

namespace Ixdalin.Vms.Server
{
    public interface ISessionChannelRegistry
    {
        void Register(string sessionId, IContextChannel channel);
        void UnRegister(string sessionId);

        void CloseChannel(string sessionId);
    }
}
