using Ixdalin.Vms.SDK.Internal.ServerSdkContracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

namespace Ixdalin.Vms.ServerSDK
{
    /// <summary>
    /// Sets the state of an SDK device through the events-and-states service.
    /// </summary>
    internal class DeviceStateHelper
    {
        private readonly IEventsAndStates eventsAndStates;

        public DeviceStateHelper(IEventsAndStates eventsAndStates)
        {
            this.eventsAndStates = eventsAndStates;
        }

        public void SetState(BigId deviceId, TypedState state)
        {
            eventsAndStates.SetState(deviceId.DeviceId, state);
        }
    }
}
