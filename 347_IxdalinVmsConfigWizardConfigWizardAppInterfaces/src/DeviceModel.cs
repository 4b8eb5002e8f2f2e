using System.Collections.Generic;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces
{
    /// <summary>
    /// A device the wizard adds to the configuration: the device, its cameras and the names they are given.
    /// </summary>
    public class DeviceModel
    {
        public DeviceModel(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }

        public List<CameraModel> Cameras { get; } = new List<CameraModel>();

        public DisplayNames DisplayNames { get; set; }

        /// <summary>The device's user password (its service password is the device's own).</summary>
        public string UserPassword { get; set; }

        /// <summary>The device's live password.</summary>
        public string LivePassword { get; set; }
    }
}
