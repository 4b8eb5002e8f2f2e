using System.Collections.Generic;
using System.Linq;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.Wcf;

namespace Ixdalin.Vms.Frontend.OpClient.ObjectStateTable
{
    /// <summary>
    /// Keeps the last state of each name per object from the state changes the device state clients of all
    /// servers report.
    /// </summary>
    public sealed class ObjectStateTable : IObjectStateTable
    {
        private readonly Dictionary<InstanceId, Dictionary<string, StateInfo>> states = new Dictionary<InstanceId, Dictionary<string, StateInfo>>();

        // For the IoC container: the state changes of all servers come through the multisite device state client.
        private ObjectStateTable(ICentralServerManager centralServerManager)
            : this((IDeviceStateServiceClient)centralServerManager.GetMultisiteClient<IDeviceStateServiceClient>())
        {
        }

        public ObjectStateTable(IDeviceStateServiceClient deviceStateClient)
        {
            deviceStateClient.StateChange += OnStateChange;
        }

        public IEnumerable<StateInfo> this[InstanceId instanceId]
        {
            get
            {
                lock (states)
                {
                    return states.TryGetValue(instanceId, out var objectStates) ? objectStates.Values.ToArray() : null;
                }
            }
        }

        private void OnStateChange(object sender, DeviceStateClient.StateChangedEventArgs e)
        {
            lock (states)
            {
                if (!states.TryGetValue(e.InstanceId, out var objectStates))
                {
                    objectStates = new Dictionary<string, StateInfo>();
                    states.Add(e.InstanceId, objectStates);
                }
                objectStates[e.StateName] = new StateInfo(e.StateType, e.StateName, e.StateValue);
            }
        }
    }
}
