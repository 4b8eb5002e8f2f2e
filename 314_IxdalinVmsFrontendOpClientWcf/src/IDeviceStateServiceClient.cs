using System;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// The device states of one server: subscriptions by instance, the state changes it reports
    /// and relay switching.
    /// </summary>
    public interface IDeviceStateServiceClient : ISingleSiteClient
    {
        event EventHandler<DeviceStateClient.StateChangedEventArgs> StateChange;

        void AddDeviceSubscription(InstanceId deviceId);

        void RemoveDeviceSubscription(InstanceId device);

        void Resubscribe(InstanceId[] instanceIds);

        void TriggerServerStateChangeEvent();

        void ConnectAsynchronously();

        void DisconnectAsynchronously();

        bool SetRelayState(InstanceId relayDeviceId, bool newStateIsOn);
    }
}
