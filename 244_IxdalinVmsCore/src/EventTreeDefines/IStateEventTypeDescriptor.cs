using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Core.EventTreeDefines
{
    /// <summary>
    /// A state event type: an event type whose events carry one value of the enum StateEnum.
    /// </summary>
    public interface IStateEventTypeDescriptor : IEventTypeDescriptor
    {
        Type StateEnum { get; }

        /// <summary>The values of StateEnum in declaration order, each with its localized name.</summary>
        IList<EventStateDescriptor> States { get; }

        /// <summary>Index of state in States, or -1 when the state is not one of them.</summary>
        int GetStateIndex(object state);
    }

    /// <summary>
    /// One value of the state enum of a state event type.
    /// </summary>
    public class EventStateDescriptor
    {
        public EventStateDescriptor(object value, string localizedName)
        {
            Value = value;
            LocalizedName = localizedName;
        }

        public object Value { get; private set; }

        public string LocalizedName { get; private set; }
    }
}
