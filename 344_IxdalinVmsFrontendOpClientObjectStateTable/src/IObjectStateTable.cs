using System;
using System.Collections.Generic;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Frontend.OpClient.ObjectStateTable
{
    /// <summary>
    /// The last known states of the configuration's objects (devices, servers) as the servers report them.
    /// </summary>
    public interface IObjectStateTable
    {
        /// <summary>
        /// The states known for an object, one per state name; null when none is known.
        /// </summary>
        IEnumerable<StateInfo> this[InstanceId instanceId] { get; }
    }

    /// <summary>
    /// One state of an object: its name (e.g. "Digital", "Connection"), the type of its value and the value.
    /// </summary>
    public sealed class StateInfo
    {
        public StateInfo(Type stateType, string stateName, object stateValue)
        {
            StateType = stateType;
            StateName = stateName;
            StateValue = stateValue;
        }

        public Type StateType { get; }

        public string StateName { get; }

        public object StateValue { get; }
    }
}
