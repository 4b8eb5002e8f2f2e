using System.Collections.Generic;
using ObjectRepository.Packages.Vcs;

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    /// <summary>
    /// The scanned devices that must authenticate before their names can be read (125's VcsEncoderDevice and
    /// VcsDecoderDevice register them when they are created); each device is held once.
    /// </summary>
    public static class DeviceNameUpdateControl
    {
        private static readonly List<IVcsDevice> registered = new List<IVcsDevice>();

        public static void RegisterDevice(IVcsDevice device)
        {
            lock (registered)
            {
                if (!registered.Contains(device))
                {
                    registered.Add(device);
                }
            }
        }
    }
}
