using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Shared.Events.EventObjects
{
    /// <summary>
    /// An event that carries the arguments of the device call that raised it (e.g. the attributes
    /// of a face recognition), keyed by argument name.
    /// </summary>
    [Serializable]
    public class MetaDataEvent : Event, IMetaDataEvent
    {
        public MetaDataEvent(Guid id, Guid eventTypeId, string eventTypeIdString, string objectRepositoryMemberName,
            string name, DateTime timeUtc, IDevice device, IDictionary<string, object> eventCallArguments)
            : base(id, eventTypeId, eventTypeIdString, objectRepositoryMemberName, name, timeUtc, device)
        {
            EventCallArguments = eventCallArguments;
        }

        public IDictionary<string, object> EventCallArguments { get; }
    }
}
