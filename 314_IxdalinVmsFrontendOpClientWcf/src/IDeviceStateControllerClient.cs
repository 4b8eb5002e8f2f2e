using System;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Reads and sets the states of devices (e.g. switches relays) through the server the device belongs to.
    /// </summary>
    public interface IDeviceStateControllerClient
    {
        /// <summary>
        /// The device's current state of the given type, converted by <paramref name="convert"/> from the first
        /// state <paramref name="isWanted"/> accepts; default(T) when the server reports none.
        /// </summary>
        T GetCurrentState<T>(InstanceId instanceId, StateEventType stateType, Func<TypedState, T> convert, Func<TypedState, bool> isWanted);

        /// <summary>
        /// Sets the device's state to the value, given to the server as <paramref name="toState"/> makes it; tells
        /// whether the device took it.
        /// </summary>
        bool SetDeviceState<T>(InstanceId instanceId, T value, Func<T, TypedState> toState);
    }
}
