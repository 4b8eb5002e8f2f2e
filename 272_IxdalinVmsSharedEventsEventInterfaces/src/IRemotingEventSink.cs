using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.Events.EventInterfaces
{
    /// <summary>
    /// A remote client's receiver for batches of server events.
    /// </summary>
    public interface IRemotingEventSink
    {
        void OnEvent(IEnumerable<IEvent> events);
    }
}
