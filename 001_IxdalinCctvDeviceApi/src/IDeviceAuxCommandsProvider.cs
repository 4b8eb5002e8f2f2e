using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A device that offers aux commands.
    /// </summary>
    public interface IDeviceAuxCommandsProvider
    {
        /// <summary>Gets the aux commands of the device.</summary>
        IEnumerable<string> GetDeviceAuxCommandsCollection();
    }
}
