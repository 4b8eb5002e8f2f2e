namespace Ixdalin.Vms.Shared.WebServices.Contracts.EventSimulator
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Lets an event simulator client list the server's devices and event types and raise
    /// simulated peak and state change events on them. Devices come in chunks: GetDevicesFirst
    /// starts, GetDevicesNext continues with the returned token until IsOperationFinished.
    /// Failures come as EventSimulatorFault.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IEventSimulatorService
    {
        [OperationContract]
        Version GetServerVersion();

        [OperationContract]
        [FaultContract(typeof(EventSimulatorFault))]
        DevicesResult GetDevicesFirst(int chunkSize);

        [OperationContract]
        [FaultContract(typeof(EventSimulatorFault))]
        DevicesResult GetDevicesNext(DeviceOperationToken operationToken);

        [OperationContract]
        PeakEventTypeDescriptor[] GetPeakEventTypeDescriptors();

        [OperationContract]
        StateChangeEventTypeDescriptor[] GetStateChangeEventTypeDescriptors();

        [OperationContract]
        string[] GetDeviceAdapterTypeNames();

        [OperationContract]
        [FaultContract(typeof(EventSimulatorFault))]
        bool RaiseEvent(Event eventTask);
    }
}
