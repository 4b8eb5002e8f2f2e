using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Descriptors
{
    /// <summary>
    /// A state event type: the device keeps a current value of the enum StateEnum, and each change
    /// is an event. States lists the values of the enum.
    /// </summary>
    public interface IStateEventTypeDesc : IEventTypeDesc
    {
        Type StateEnum { get; }

        IEnumerable<IStateDesc> States { get; }
    }

    /// <summary>
    /// One state of a state event type: its enum value and its name.
    /// </summary>
    public interface IStateDesc
    {
        object Value { get; }

        string EventStateName { get; }
    }
}
