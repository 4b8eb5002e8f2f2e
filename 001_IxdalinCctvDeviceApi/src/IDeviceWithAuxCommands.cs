using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Interface representing a device with Aux Commands.
    /// </summary>
    public interface IDeviceWithAuxCommands
    {
        /// <summary>
        /// Get the list of aux commands.
        /// </summary>
        Dictionary<int, string> AuxCommandsDictionary { get; }

        /// <summary>
        /// Gets the list of aux commands.
        /// </summary>
        IEnumerable<IAuxCommand> AuxCommandsCollection { get; }
    }
}
