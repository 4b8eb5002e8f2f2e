using System.Collections.Generic;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    /// <summary>
    /// The encoders added while their password is still pending (045's scan registers them), whose names the
    /// following steps take from the devices once they are authenticated. The form itself is in no file.
    /// </summary>
    public static class UpdateDeviceNamesForm
    {
        private static readonly List<VcsEncoderDeviceDataObject> RegisteredDevices = new List<VcsEncoderDeviceDataObject>();

        public static IList<VcsEncoderDeviceDataObject> Devices
        {
            get { return RegisteredDevices; }
        }

        public static void RegisterDevice(VcsEncoderDeviceDataObject device)
        {
            if (!RegisteredDevices.Contains(device))
            {
                RegisteredDevices.Add(device);
            }
        }
    }
}
