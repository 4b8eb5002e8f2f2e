/*
 * Connects streaming gateways to a VRM pool through the device container adapter interface. Adding
 * passes the gateway to the pool and always reports Ok, and removing is passed straight to the
 * pool. GetParent casts the gateway's Parent to a VRM and returns the first pool of that VRM that
 * lists the gateway.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.Nvr;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy.Adapters
{
    internal class VrmPoolStreamingGatewayAdapter : IDeviceContainerAdapter<StreamingGatewayDataObject>
    {
        private readonly VrmPoolDataObject poolDO;

        public VrmPoolStreamingGatewayAdapter(VrmPoolDataObject poolDO)
        {
            if (poolDO == null)
            {
                throw new ArgumentNullException("poolDO");
            }
            
            this.poolDO = poolDO;
        }

        public IEnumerable<StreamingGatewayDataObject> GetDevices()
        {
            return this.poolDO.StreamingGateways;
        }

        public AddDeviceResult AddDevice(StreamingGatewayDataObject deviceDO, IAssignedDevice sourceDevice)
        {
            this.poolDO.AddStreamingGateway(deviceDO);
            return AddDeviceResult.Ok;
        }

        public void RemoveDevice(StreamingGatewayDataObject deviceDO)
        {
            this.poolDO.RemoveStreamingGateway(deviceDO);
        }

        public object GetParent(StreamingGatewayDataObject deviceDO)
        {
            if (deviceDO == null)
            {
                throw new ArgumentNullException("deviceDO");
            }

            // Throws InvalidCastException if Parent is not a VrmDataObject, and
            // InvalidOperationException if none of that VRM's pools contains this gateway.
            return ((VrmDataObject)deviceDO.Parent).Pools.First(pool => pool.StreamingGateways.Contains(deviceDO));
        }
    }
}
