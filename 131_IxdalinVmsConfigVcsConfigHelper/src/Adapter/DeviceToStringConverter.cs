/*
 * Turns a device object into its CmlibConnection string, the form passed to page selectors and the
 * control, and throws InvalidOperationException for objects that are not ICmlibDevice.
 */
using System;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter
{
    static class DeviceToStringConverter
    {
        public static string ConvertDeviceToString(object dataObject)
        {
            var cmlibDevice = dataObject as ICmlibDevice;
            if (cmlibDevice == null)
            {
                throw new InvalidOperationException("The dataObject does not implement ICmlibDevice.");
            }
            return cmlibDevice.CmlibConnection;
        }
    }

}
