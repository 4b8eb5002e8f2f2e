using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace ObjectRepository.Vms
{
    /// <summary>Finds the configured camera with a logical number in the client's object broker.</summary>
    public class CameraDiscoveryService : ICameraDiscoveryService
    {
        private readonly IObjectBroker broker;

        public CameraDiscoveryService(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public ICamera FindCamera(int logicalNumber)
        {
            foreach (ICamera camera in broker[typeof(ICamera)])
            {
                if (camera.Number == logicalNumber)
                    return camera;
            }
            return null;
        }

        /// <summary>No part holds the servers' multisite logical numbers (ILogicalNumberDiscoveryService has no implementation).</summary>
        public ICamera FindCameraByMultisSiteLogicalNumber(int multisiteLogicalNumber)
        {
            throw new NotSupportedException("multisite logical numbers");
        }

        /// <summary>The camera's logical number; 0 for no camera (an empty pane).</summary>
        public int GetLogicalNumber(ICamera camera)
        {
            return camera == null ? 0 : camera.Number;
        }

        public int GetMultisiteLogicalNumber(ICamera camera)
        {
            throw new NotSupportedException("multisite logical numbers");
        }
    }
}
