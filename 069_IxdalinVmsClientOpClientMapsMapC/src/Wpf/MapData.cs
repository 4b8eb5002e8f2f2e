/*
 * Holds a map's hotspots, sub-maps, viewport bounds and map-provider settings as read-only values;
 * the viewport content uses the provider id and key to create its tile and search providers.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    public class MapData
    {
        public MapData(
            IEnumerable<HotspotViewModel> hotspots,
            IEnumerable<SubMapViewModel> subMaps,
            ViewportBounds viewportBounds,
            string mapProviderId,
            string mapProviderApiKey)
        {
            Hotspots = hotspots;
            SubMaps = subMaps;
            ViewportBounds = viewportBounds;
            MapProviderId = mapProviderId;
            MapProviderApiKey = mapProviderApiKey;
        }

        public IEnumerable<HotspotViewModel> Hotspots { get; }

        public IEnumerable<SubMapViewModel> SubMaps { get; }

        public ViewportBounds ViewportBounds { get; }

        /// <summary>
        /// A geographic map counts as enabled whenever a provider id is set; a null or empty id
        /// means there is none.
        /// </summary>
        public bool IsGeoMapEnabled => !string.IsNullOrEmpty(MapProviderId);

        public string MapProviderId { get; }

        public string MapProviderApiKey { get; }
    }
}
