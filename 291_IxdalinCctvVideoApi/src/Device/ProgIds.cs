using System;

namespace Ixdalin.Cctv.VideoApi.Device
{
    /// <summary>
    /// The device drivers (programmatic ids) of a device's data, e.g. "GCA.DivarNetwork.DeviceProxy".
    /// </summary>
    public static class ProgIds
    {
        /// <summary>Whether the driver is one of the DiVAR recorders'.</summary>
        public static bool IsDivarProgId(string progId)
        {
            return progId != null && progId.IndexOf("Divar", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
