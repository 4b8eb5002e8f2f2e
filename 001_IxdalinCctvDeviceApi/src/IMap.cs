using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A map with hotspots.
    /// </summary>
    public interface IMap
    {
        /// <summary>Gets the map resource.</summary>
        IMapResource Resource { get; }

        /// <summary>Gets the hotspots on the map.</summary>
        IReadOnlyCollection<IHotspot> Hotspots { get; }
    }
}
