/*
 * Reads and sets one server's device states through its events-and-states service. The caller
 * supplies the conversion between its own value type and the service's TypedState, and a filter
 * that decides which states it accepts.
 */
namespace Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient
{
    using System;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using Ixdalin.Vms.Shared.Communication.Client;
    using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

    /// <summary>
    /// The client that reads and sets device states at one server, through its events-and-states service; registered
    /// at the server proxy as its <see cref="IDeviceStateControllerClient"/>.
    /// </summary>
    public class DeviceStateControllerClient : SingleSiteClient<IEventsAndStates, IDeviceStateControllerClient>, IDeviceStateControllerClient
    {
        public DeviceStateControllerClient(ICentralServerProxyInfo parent, IClient<IEventsAndStates> communicationClient)
            : base(parent, communicationClient)
        {
        }

        public T GetCurrentState<T>(InstanceId instanceId, StateEventType stateType, Func<TypedState, T> convert, Func<TypedState, bool> isWanted)
        {
            // The device is named to the service by its ObjectId part alone.
            TypedState state = Client.Session.CallOperation(service => service.GetState(instanceId.ObjectId, stateType));
            // A null state, or one isWanted rejects, yields default(T), such as null for a
            // reference type or 0 for int.
            return state != null && isWanted(state) ? convert(state) : default(T);
        }

        public bool SetDeviceState<T>(InstanceId instanceId, T value, Func<T, TypedState> toState)
        {
            // toState runs inside the operation delegate, so the value is converted only when the
            // session runs the call.
            Client.Session.CallOperation(service => service.SetState(instanceId.ObjectId, toState(value)));
            // Returns true whenever CallOperation returns normally; a failure shows only as
            // whatever CallOperation raises.
            return true;
        }
    }
}
