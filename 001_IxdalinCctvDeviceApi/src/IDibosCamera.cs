using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi
{
    using Ixdalin.Cctv.DeviceApi;

    /// <summary>
    /// Represents a camera connected to a DiBos server
    /// </summary>
    public interface IDibosCamera : ICamera
    {
        /// <summary>
        /// Gets the DiBos server device the camera is connected to.
        /// </summary>
        IDibosServerDevice DiBosServer { get; }

        /// <summary>
        /// Gets the Dictionary with the Preset-Number as Key and the Name as Value
        /// </summary>
        Dictionary<int, string> PredefinedPositionsDictionary { get; set; }

        /// <summary>
        /// Gets the Dictionary with the Command-Number as Key and the Name as Value. This will always return an empty dictionary for a deviceless
        /// LpRotator.
        /// </summary>
        Dictionary<int, string> AuxCommandsDictionary { get; set; }

        /// <summary>
        /// Gets the DiBos Id.
        /// </summary>
        long DibosId { get; }
    }
}
