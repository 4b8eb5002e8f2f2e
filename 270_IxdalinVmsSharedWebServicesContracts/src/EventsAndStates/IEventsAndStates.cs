namespace Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// The central server's events-and-states service: sets the state of a device (e.g. switches a relay or a virtual
    /// input on or off).
    /// </summary>
    [ServiceContract]
    public interface IEventsAndStates
    {
        [OperationContract]
        void SetState(Guid deviceId, TypedState state);

        /// <summary>The device's current state of the given type (a relay's Digital state).</summary>
        [OperationContract]
        TypedState GetState(Guid deviceId, StateEventType stateType);
    }
}
