/*
 * Connects encoders to a VRM pool through the device container adapter interface. Adding and
 * removing are passed straight to the pool with no capacity checks, and adding always reports Ok.
 * The parent is found by casting the encoder's Parent to a VRM and taking the first pool of that
 * VRM whose Encoders contain it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.VrmHierarchy.Adapters
{
	internal class VrmPoolEncoderAdapter : IDeviceContainerAdapter<EncoderDeviceDataObject>
    {
        private readonly VrmPoolDataObject poolDO;

        public VrmPoolEncoderAdapter(VrmPoolDataObject poolDO)
        {
            if (poolDO == null)
            {
                throw new ArgumentNullException("poolDO");
            }

            this.poolDO = poolDO;
        }

        public IEnumerable<EncoderDeviceDataObject> GetDevices()
        {
            return this.poolDO.Encoders;
        }

        public AddDeviceResult AddDevice(EncoderDeviceDataObject deviceDO, IAssignedDevice sourceDevice)
        {
            this.poolDO.AddEncoder(deviceDO);
            return AddDeviceResult.Ok;
        }

        public void RemoveDevice(EncoderDeviceDataObject deviceDO)
        {
            // Passes false for the pool's second removal argument.
            this.poolDO.RemoveEncoder(deviceDO, false);
        }

        public object GetParent(EncoderDeviceDataObject deviceDO)
        {
            if (deviceDO == null)
            {
                throw new ArgumentNullException("deviceDO");
            }

            // Throws InvalidCastException if Parent is not a VrmDataObject, and
            // InvalidOperationException from First if no pool of that VRM lists this encoder.
            return ((VrmDataObject)deviceDO.Parent).Pools.First(pool => pool.Encoders.Contains(deviceDO));
        }
    }
}
