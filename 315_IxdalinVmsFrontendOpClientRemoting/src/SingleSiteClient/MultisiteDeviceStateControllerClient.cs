namespace Ixdalin.Vms.Frontend.OpClient.Remoting.SingleSiteClient
{
    using System;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Frontend.OpClient.Wcf;
    using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

    /// <summary>
    /// The device state controller of all servers (a multisite client of the central server manager): each call goes
    /// to the client of the server the device belongs to.
    /// </summary>
    public class MultisiteDeviceStateControllerClient : MultisiteClientBase<IDeviceStateControllerClient, IDeviceStateControllerClient>, IDeviceStateControllerClient
    {
        public T GetCurrentState<T>(InstanceId instanceId, StateEventType stateType, Func<TypedState, T> convert, Func<TypedState, bool> isWanted) =>
            Server(instanceId).GetCurrentState(instanceId, stateType, convert, isWanted);

        public bool SetDeviceState<T>(InstanceId instanceId, T value, Func<T, TypedState> toState) =>
            Server(instanceId).SetDeviceState(instanceId, value, toState);

        private IDeviceStateControllerClient Server(InstanceId instanceId) =>
            Clients.TryGetValue(instanceId.ServerId, out IDeviceStateControllerClient client) ? client : throw new InvalidOperationException("No device state client for server " + instanceId.ServerId);
    }
}
