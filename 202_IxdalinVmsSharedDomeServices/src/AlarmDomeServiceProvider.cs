using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi.DeviceData;

namespace Ixdalin.Vms.Shared.Dome.Services
{
    /// <summary>The server's dome services (one per kind of camera, as the wiring lists them); a camera gets the first
    /// that works with it.</summary>
    public class AlarmDomeServiceProvider : IAlarmDomeServiceProvider
    {
        private readonly AbstractDomeService[] domeServices;

        public AlarmDomeServiceProvider(IEnumerable<AbstractDomeService> domeServices)
        {
            this.domeServices = domeServices.ToArray();
        }

        public AbstractDomeService DomeService(ICameraDeviceData camera)
        {
            return domeServices.FirstOrDefault(service => service.WorksWith(camera));
        }
    }
}
