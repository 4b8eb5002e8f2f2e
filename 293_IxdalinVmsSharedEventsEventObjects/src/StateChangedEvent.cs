using System;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Shared.Events.EventObjects
{
    /// <summary>
    /// An event raised because a device member changed its state from <see cref="OldState"/> to
    /// <see cref="NewState"/>.
    /// </summary>
    [Serializable]
    public class StateChangedEvent : Event, IStateChangedEvent
    {
        public StateChangedEvent(Guid id, Guid eventTypeId, string eventTypeIdString, string objectRepositoryMemberName,
            string name, DateTime timeUtc, IDevice device, object oldState, object newState)
            : base(id, eventTypeId, eventTypeIdString, objectRepositoryMemberName, name, timeUtc, device)
        {
            OldState = oldState;
            NewState = newState;
        }

        public object OldState { get; }

        public object NewState { get; }
    }
}
