using System.Drawing;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.Maps.Hotspots;

namespace Ixdalin.Vms.Shared.Maps
{
    /// <summary>
    /// The hotspots (placed devices, links) of a map shown in a pane: hit-testing, their names, centring and effects.
    /// </summary>
    public interface IHotspotController
    {
        /// <summary>Whether the hotspots' names are drawn beside them.</summary>
        bool TextsEnabled { get; set; }

        /// <summary>The hotspot drawn at a point in the map's coordinates, or null.</summary>
        IHotspot GetHotspotFromPoint(Point point);

        /// <summary>Scrolls the map so that the hotspot is in its middle.</summary>
        void CenterHotspot(InstanceId hotspotId);

        void BlinkHotspot(InstanceId hotspotId, Effect effect);
    }

    /// <summary>The zoom of a map shown in a pane.</summary>
    public interface IMapZoom
    {
        /// <summary>Shows the whole map.</summary>
        void Reset();
    }
}
