using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Holds the properties specific for dome cameras
    /// </summary>
    public interface IDomeSettings
    {
        /// <summary>
        /// Gets the Port of the dome camera
        /// </summary>
        int DomePort { get; }

        /// <summary>
        /// Gets the Dome Address of the dome camera
        /// </summary>
        int DomeAddress { get; }

        /// <summary>
        /// Gets the LeaseTimeSeconds of the dome camera
        /// </summary>
        int LeaseTimeSeconds { get; }

        /// <summary>
        /// Gets the DomeProtocol of the dome camera
        /// </summary>
        string DomeProtocol { get; }

        /// <summary>
        /// Gets all aux commands of the dome camera
        /// </summary>
        IEnumerable<IAuxCommand> AuxCommands { get; }
    }
}
