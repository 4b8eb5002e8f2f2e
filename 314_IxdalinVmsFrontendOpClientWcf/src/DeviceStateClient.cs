using System;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Client of the server's device state service; holds the event data of one state change.
    /// </summary>
    public partial class DeviceStateClient
    {
        /// <summary>
        /// One state of one instance changed: the state's type and name, its new value, the
        /// state's display id and the value as shown to the user.
        /// </summary>
        public class StateChangedEventArgs : EventArgs
        {
            public StateChangedEventArgs(InstanceId instanceId, Type stateType, string stateName, object stateValue, string stateDisplayId, string localizedStateValue)
            {
                InstanceId = instanceId;
                StateType = stateType;
                StateName = stateName;
                StateValue = stateValue;
                StateDisplayId = stateDisplayId;
                LocalizedStateValue = localizedStateValue;
            }

            public InstanceId InstanceId { get; }

            public Type StateType { get; }

            public string StateName { get; }

            public object StateValue { get; }

            public string StateDisplayId { get; }

            public string LocalizedStateValue { get; }
        }
    }
}
