using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// The device control connection to one server; the device controllers (relays, intrusion
    /// panels, recording) call the server's device control service through it.
    /// </summary>
    public interface IDeviceControlServiceClient
    {
    }

    /// <summary>
    /// Client of the server's device control service.
    /// </summary>
    public sealed class DeviceControlServiceClient : SingleSiteClient<IDeviceControlService, IDeviceControlServiceClient>, IDeviceControlServiceClient
    {
        public DeviceControlServiceClient(ICentralServerProxyInfo parent, IClient<IDeviceControlService> communicationClient)
            : base(parent, communicationClient)
        {
        }
    }
}
