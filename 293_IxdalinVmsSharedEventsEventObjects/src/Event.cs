using System;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Shared.Events.EventObjects
{
    /// <summary>
    /// An event as the server keeps it: the values of <see cref="IEvent"/> fixed when it was raised.
    /// Serializable, since alarms carry their triggering event into the saved alarm list.
    /// </summary>
    [Serializable]
    public class Event : IEvent
    {
        public Event(Guid id, Guid eventTypeId, string eventTypeIdString, string objectRepositoryMemberName,
            string name, DateTime timeUtc, IDevice device)
        {
            Id = id;
            EventTypeId = eventTypeId;
            EventTypeIdString = eventTypeIdString;
            ObjectRepositoryMemberName = objectRepositoryMemberName;
            Name = name;
            TimeUtc = timeUtc;
            Device = device;
        }

        public Guid Id { get; }

        public Guid EventTypeId { get; }

        public string EventTypeIdString { get; }

        public string ObjectRepositoryMemberName { get; }

        public string Name { get; }

        public DateTime TimeUtc { get; }

        public IDevice Device { get; }
    }
}
