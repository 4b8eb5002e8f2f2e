using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Public interface. Represents a device with predefined positions.
    /// </summary>
    public interface IDeviceWithPredefinedPositions
    {
        /// <summary>
        /// Get a collection of predefined positions. Predefined positions are supported by
        /// IP PTZ camera.
        /// </summary>
        IEnumerable<IPredefinedPosition> PredefinedPositionsEnumerable { get; }
        
        /// <summary>
        /// Gets the Dictionary with the Preset-Number as Key and the Name as Value
        /// </summary>
        Dictionary<int, string> PredefinedPositionsDictionary { get; }
    }
}
