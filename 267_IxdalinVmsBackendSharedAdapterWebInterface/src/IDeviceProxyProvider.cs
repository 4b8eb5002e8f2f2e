using System;
using System.ServiceModel;

namespace Ixdalin.Vms.Backend.Shared.AdapterWebInterface
{
    /// <summary>
    /// The web service a device adapter (e.g. the Tattile adapter) offers the central server: device proxies
    /// are created per connection string and addressed by their proxy token; events are fetched by long polling.
    /// </summary>
    [ServiceContract]
    public interface IDeviceProxyProvider
    {
        [OperationContract]
        [FaultContract(typeof(InvalidArgumentFault))]
        DeviceProxyInfo CreateDeviceProxy(string connectionString, string userOnDevice, string password, string additionalConnectInfo);

        [OperationContract]
        void ReleaseDeviceProxy(Guid proxyToken);

        [OperationContract]
        void SetEventPollingParams(Guid proxyToken, EventPollingParams eventPollingParams);

        [OperationContract]
        EventPollingParams GetEventPollingParams(Guid proxyToken);

        [OperationContract]
        DeviceStateEvents[] SubscribeForEvents(Guid proxyToken, DeviceEventFilter[] devEvFilters);

        [OperationContract]
        void UnsubscribeAll(Guid proxyToken);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEvents(Guid proxyToken, AsyncCallback callback, object asyncState);

        DeviceEvents[] EndGetEvents(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventsFromAllDevices(AsyncCallback callback, object asyncState);

        DeviceEvents[] EndGetEventsFromAllDevices(IAsyncResult result);

        [OperationContract]
        SetStateReturn SetState(Guid proxyToken, int deviceId, StateEvent newState);

        [OperationContract]
        DeviceTypeDesc[] GetDeviceTypes();

        [OperationContract]
        DeviceCapability[] GetDeviceCapabilities(Guid proxyToken);
    }
}
