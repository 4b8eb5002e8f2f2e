using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.Events.EventInterfaces
{
    /// <summary>
    /// Source of the server's events: each new event is raised through <see cref="Event"/>, and
    /// <see cref="InitialEvents"/> gives the current states for clients that register late.
    /// </summary>
    public interface IEventProvider
    {
        event Action<IEvent> Event;

        IEnumerable<IEvent> InitialEvents { get; }
    }
}
