using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// The core map: the viewport it shows, its levels and its hotspots. The viewport exists once the view has told
    /// its size (SetRenderSize); until then a MoveTo is kept and applied then.
    /// </summary>
    public class MapCoreViewModel : IMapCoreViewModel
    {
        private ViewportStateTarget target;
        private Size renderSize;

        public MapCoreViewModel(MapData mapData)
        {
            Levels = new MapLevels(mapData.SubMaps.Select(s => s.Altitude));
            Clusterizer = new HotspotClusterizer(mapData.Hotspots);
        }

        public event EventHandler ViewportStateChanged;

        public ViewportState ViewportState { get; private set; }

        public MapLevels Levels { get; }

        public HotspotClusterizer Clusterizer { get; }

        public GeoLocation PointOfInterest { get; private set; }

        public void MoveTo(ViewportStateTarget target)
        {
            this.target = target;
            Apply();
        }

        public void SetRenderSize(Size size)
        {
            renderSize = size;
            Apply();
        }

        public void ActivatePointOfInterest(GeoLocation location, TimeSpan? duration = null)
        {
            PointOfInterest = location;
        }

        private void Apply()
        {
            if (target == null || renderSize.Width <= 0 || renderSize.Height <= 0)
            {
                return;
            }

            // A target gives either the zoom level or the width (in projected units, 1 = the whole world).
            var zoomLevel = double.IsNaN(target.ZoomLevel)
                ? Math.Log(renderSize.Width / Transformations.BaseSizeInPixels / target.CartesianWidth, 2)
                : target.ZoomLevel;
            var cartesianWidth = renderSize.Width / (Math.Pow(2, zoomLevel) * Transformations.BaseSizeInPixels);
            ViewportState = new ViewportState(target.Center, zoomLevel, target.ViewportRotation, cartesianWidth, renderSize);
            ViewportStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A level (floor) of the map, by its altitude.</summary>
    public class MapLevel
    {
        public MapLevel(double altitude)
        {
            Altitude = altitude;
        }

        public double Altitude { get; }
    }

    /// <summary>The levels of the map's floor plans (the ground level when it has none); one of them is shown.</summary>
    public class MapLevels
    {
        public MapLevels(IEnumerable<double> altitudes)
        {
            All = altitudes.DefaultIfEmpty(0d).Distinct().OrderBy(a => a).Select(a => new MapLevel(a)).ToList();
            CurrentLevel = All[0];
        }

        public IList<MapLevel> All { get; }

        public MapLevel CurrentLevel { get; private set; }

        /// <summary>Shows the level nearest to the altitude.</summary>
        public void Select(double altitude)
        {
            CurrentLevel = All.OrderBy(l => Math.Abs(l.Altitude - altitude)).First();
        }
    }

    /// <summary>Groups the hotspots shown on the map.</summary>
    public class HotspotClusterizer
    {
        public HotspotClusterizer(IEnumerable<HotspotViewModel> hotspots)
        {
            Hotspots = hotspots.ToList();
        }

        public IList<HotspotViewModel> Hotspots { get; }

        public void MakeAllHotspotsInvisible()
        {
            foreach (var hotspot in Hotspots)
            {
                hotspot.IsVisible = false;
            }
        }
    }
}
