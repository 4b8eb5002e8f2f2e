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

        /// <summary>The device's service password (the device's own).</summary>
        public string Password { get { return Device.Password; } set { Device.Password = value; } }

        public string UserName => Device.UserName;

        public string IpAddress => Device.DeviceDescriptor.IpAddress;

        /// <summary>The protocol the device is reached with: RCP+ (the device passwords page's for all but DIVAR and ONVIF).</summary>
        public string Protocol => "rcpp";
    }
}
