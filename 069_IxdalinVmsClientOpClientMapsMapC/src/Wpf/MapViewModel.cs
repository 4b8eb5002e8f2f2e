using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Windows.Input;
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search;
using Ixdalin.Vms.Support.Infrastructure.Support.GeoLocation;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// A map as a view shows it: tiles of the server's map provider, floor plans and camera hotspots, the viewport and
    /// the live preview of a camera on the monitor the map is shown on. Without a search provider the search is off.
    /// </summary>
    public class MapViewModel : BindableBase
    {
        private readonly Func<int> getMonitorNumber;

        public MapViewModel(ITileProvider tileProvider, ISearchProvider searchProvider, MapData mapData, PreviewServices previewServices, Func<int> getMonitorNumber)
        {
            TileProvider = tileProvider;
            SearchProvider = searchProvider;
            MapData = mapData;
            PreviewServices = previewServices;
            this.getMonitorNumber = getMonitorNumber;
            MapCore = new MapCoreViewModel(mapData);
        }

        public ITileProvider TileProvider { get; }

        public ISearchProvider SearchProvider { get; }

        public MapData MapData { get; }

        public PreviewServices PreviewServices { get; }

        public MapCoreViewModel MapCore { get; }

        public IEnumerable<HotspotViewModel> Hotspots => MapData.Hotspots;

        public IEnumerable<SubMapViewModel> SubMaps => MapData.SubMaps;

        public bool IsGeoMapEnabled => MapData.IsGeoMapEnabled;

        public bool IsSearchEnabled => SearchProvider != null;

        public int MonitorNumber => getMonitorNumber();

        /// <summary>Run with the location the user picks on the map.</summary>
        public ICommand SelectGeoLocationCommand { get; protected set; }

        public bool IsPreviewWindowPinningEnabled { get; protected set; } = true;

        /// <summary>
        /// Moves the map to the centre and width at the level of the altitude. A viewport set by the user counts as
        /// interaction (it is kept when the map is laid out again).
        /// </summary>
        public void SetViewport(GeoCoordinate center, double cartesianWidth, double altitude, bool isUserInteracted)
        {
            IsUserInteracted = isUserInteracted;
            MapCore.Levels.Select(altitude);
            MapCore.MoveTo(ViewportStateTarget.CreateWithCartesianWidth(center.ToGeoLocation(), cartesianWidth, 0d));
        }

        public bool IsUserInteracted { get; private set; }
    }
}
