using System;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy.Adapters;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.StreamingGateway.Scan;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy
{
    /// <summary>
    /// Assigns scanned video streaming gateways to VRM pools. How a gateway's data object is made from a scan (its
    /// scanner factory reads the gateway) is in no file, so creating one is not supported.
    /// </summary>
    internal class StreamingGatewayRepositoryAdapter : VrmSubdeviceRepositoryAdapter<StreamingGatewayDataObject>
    {
        public StreamingGatewayRepositoryAdapter(DataObject target, IObjectBroker broker, IStreamingGatewayScannerFactory scannerFactory,
            INetworkAddressValidatorFactory networkAddressValidatorFactory, IDefaultUserNameProvider userNameProvider)
            : base(target, broker, DeviceCategory.StreamingGateway, userNameProvider, false, networkAddressValidatorFactory)
        {
        }

        protected override StreamingGatewayDataObject CreateDataObjectRaw(IAssignedDevice device, IProgressIndicator progress)
        {
            throw new NotSupportedException("How a scanned gateway's data object is made is in no file.");
        }

        protected override IDeviceContainerAdapter<StreamingGatewayDataObject> CreateDeviceContainerAdapter(object containerDO)
        {
            return new VrmPoolStreamingGatewayAdapter((VrmPoolDataObject)containerDO);
        }
    }
}
