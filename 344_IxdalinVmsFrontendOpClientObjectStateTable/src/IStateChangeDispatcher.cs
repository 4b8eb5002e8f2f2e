using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;

namespace Ixdalin.Vms.Frontend.OpClient.ObjectStateTable
{
    /// <summary>An object whose state has changed.</summary>
    public sealed class ObjectState
    {
        public ObjectState(InstanceId instanceId)
        {
            InstanceId = instanceId;
        }

        public InstanceId InstanceId { get; }
    }

    public delegate void StateChangedHandler(ObjectState[] objectStates);

    /// <summary>
    /// Hands the state changes the servers report for a device to the handlers added for it (the cameo controllers).
    /// </summary>
    public interface IStateChangeDispatcher
    {
        void AddObject(StateChangedHandler handler, ICamera device);

        void RemoveObject(StateChangedHandler handler, ICamera device);
    }

    /// <summary>
    /// Subscribes to a device's states at the device state clients while a handler is added for it; called on the
    /// client's thread.
    /// </summary>
    public sealed class StateChangeDispatcher : IStateChangeDispatcher
    {
        private readonly IDeviceStateServiceClient deviceStateClient;
        private readonly Dictionary<InstanceId, List<StateChangedHandler>> handlers = new Dictionary<InstanceId, List<StateChangedHandler>>();

        // For the IoC container: the state changes of all servers come through the multisite device state client.
        private StateChangeDispatcher(ICentralServerManager centralServerManager)
            : this((IDeviceStateServiceClient)centralServerManager.GetMultisiteClient<IDeviceStateServiceClient>())
        {
        }

        public StateChangeDispatcher(IDeviceStateServiceClient deviceStateClient)
        {
            this.deviceStateClient = deviceStateClient;
            deviceStateClient.StateChange += OnStateChange;
        }

        public void AddObject(StateChangedHandler handler, ICamera device)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(device.InstanceId, out var deviceHandlers))
                {
                    deviceHandlers = new List<StateChangedHandler>();
                    handlers.Add(device.InstanceId, deviceHandlers);
                    deviceStateClient.AddDeviceSubscription(device.InstanceId);
                }
                deviceHandlers.Add(handler);
            }
        }

        public void RemoveObject(StateChangedHandler handler, ICamera device)
        {
            lock (handlers)
            {
                if (handlers.TryGetValue(device.InstanceId, out var deviceHandlers) && deviceHandlers.Remove(handler) && deviceHandlers.Count == 0)
                {
                    handlers.Remove(device.InstanceId);
                    deviceStateClient.RemoveDeviceSubscription(device.InstanceId);
                }
            }
        }

        private void OnStateChange(object sender, DeviceStateClient.StateChangedEventArgs e)
        {
            StateChangedHandler[] toCall;
            lock (handlers)
            {
                if (!handlers.TryGetValue(e.InstanceId, out var deviceHandlers))
                {
                    return;
                }
                toCall = deviceHandlers.ToArray();
            }
            foreach (var handler in toCall)
            {
                handler(new[] { new ObjectState(e.InstanceId) });
            }
        }
    }
}
