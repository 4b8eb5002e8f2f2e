using System;
using System.ServiceModel;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService
{
    /// <summary>
    /// Sets and reads the digital state of the event manager's relays: On closes the relay, Off opens it (the
    /// operator client logs Off as "relay open" and On as "relay closed").
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class EventsAndStatesServiceImpl : IEventsAndStatesForSdk
    {
        public void SetState(Guid deviceId, TypedState state)
        {
            IRelay relay = Relay(deviceId);
            switch ((state?.StateValue as OnOffState)?.Value)
            {
                case OnOffStateValue.On:
                    relay.Close();
                    break;
                case OnOffStateValue.Off:
                    relay.Open();
                    break;
                default:
                    throw new FaultException("A relay is set On or Off only.");
            }
        }

        public TypedState GetState(Guid deviceId, StateEventType stateType)
        {
            RelayState relayState = Relay(deviceId).RelayState;
            OnOffStateValue value = relayState == RelayState.RelayOn ? OnOffStateValue.On : relayState == RelayState.RelayOff ? OnOffStateValue.Off : OnOffStateValue.Unknown;
            return new TypedState { StateType = StateEventType.Digital, StateValue = new OnOffState { Value = value } };
        }

        private static IRelay Relay(Guid deviceId) =>
            EventsAndStatesServiceHost.EventManager?.GetDevice(deviceId) as IRelay ?? throw new FaultException("No relay " + deviceId + " on this server.");
    }
}
