using System.Collections.Generic;

namespace Ixdalin.Vms.Shared.Events.EventInterfaces
{
    /// <summary>
    /// An event that carries additional data, keyed by property name.
    /// </summary>
    public interface IMetaDataEvent : IEvent
    {
        IDictionary<string, object> EventCallArguments { get; }
    }
}
