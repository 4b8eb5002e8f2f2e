/*
 * Gathers the tile sources of every registered factory once, in the constructor, and lists them as
 * id and display-name pairs. Provider ids resolve to a tile source, which is wrapped in an
 * HttpTileProvider after any API key has been applied. A search provider exists only for ids whose
 * first dot-separated part is "here". An unknown non-empty id logs a warning and yields null.
 */
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.TileSources;
using log4net;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl {
    public class MapProviderFactory : IMapProviderFactory {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MapProviderFactory));

        private readonly ITileSource[] tileSources;

        public MapProviderFactory(IEnumerable<ITileSourceFactory> tileSourceFactories) {
            this.tileSources = tileSourceFactories.SelectMany(f => f.GetTileSources()).ToArray();
        }

        public IEnumerable<MapProviderInfo> MapProviderInfos => tileSources.Select(x => new MapProviderInfo(x.Id, x.DisplayName));

        public bool RequiresApiKey(string mapProviderId) => GetTileSource(mapProviderId) is IRequiresApiKey;

        public Ixdalin.Vms.Frontend.Shared.Controls.MapControl.ITileProvider CreateTileProvider(string mapProviderId, string apiKey) {
            var tileSource = GetTileSource(mapProviderId);
            if (tileSource != null) {
                // Sets the key on the tile source object held in tileSources, so the key stays on
                // that instance for later calls.
                ApplyApiKey(tileSource, apiKey);
                return new HttpTileProvider(tileSource);
            }

            if (!string.IsNullOrEmpty(mapProviderId)) {
                Logger.Warn($"Could not find tile provider for id '{ mapProviderId }'");
            }

            return null;
        }

        public ISearchProvider CreateSearchProvider(string mapProviderId, string apiKey) {
            // Keeps only the part before the first dot. For example, "here.terrain" becomes
            // "here".
            mapProviderId = mapProviderId?.Split('.').FirstOrDefault();
            if (mapProviderId == "here") {
                return new HereSearchProvider {
                    ApiKey = apiKey
                };
            }

            if (!string.IsNullOrEmpty(mapProviderId)) {
                Logger.Warn($"Could not find search provider for id '{ mapProviderId }'");
            }

            return null;
        }

        /// <summary>
        /// Matches an exact id, or an id that begins with the given id plus a dot, ignoring case.
        /// For example, "here" matches "here.satellite". The first match in factory order wins.
        /// </summary>
        private ITileSource GetTileSource(string id) => tileSources.FirstOrDefault(x => x.Id == id || x.Id.StartsWith(id + ".", System.StringComparison.OrdinalIgnoreCase));

        private static void ApplyApiKey(object target, string apiKey) {
            if (target is IRequiresApiKey requiresApiKey) {
                requiresApiKey.ApiKey = apiKey;
            }
        }
    }
}
