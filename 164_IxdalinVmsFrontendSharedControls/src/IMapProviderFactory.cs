using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search;
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// Provides view of factory creating map instances (IMapViewModel. Usually the factory itself is a TileSource adapter.
    /// </summary>
    public interface IMapProviderFactory
    {
        /// <summary>
        /// Returns with the description of all currently registered map providers.
        /// </summary>
        IEnumerable<MapProviderInfo> MapProviderInfos { get; }

        /// <summary>
        /// Returns true if the map provider of matching ID requires the application to provide an API key.
        /// </summary>
        /// <param name="mapProviderId">Map provider ID.</param>
        /// <returns>Flag telling if map provider requires the application to provide an API key.</returns>
        bool RequiresApiKey(string mapProviderId);

        /// <summary>
        /// Creates and returns the tile provider belonging to the supplied ID.
        /// </summary>
        /// <param name="mapProviderId">ID of the map provider.</param>
        /// <param name="apiKey">API key used by some map providers.</param>
        /// <returns>Matching tile provider.</returns>
        ITileProvider CreateTileProvider(string mapProviderId, string apiKey);

        /// <summary>
        /// Creates and returns the search provider belonging to the supplied ID.
        /// </summary>
        /// <param name="mapProviderId">ID of the map provider.</param>
        /// <param name="apiKey">API key used by some map providers.</param>
        /// <returns>Matching search provider.</returns>
        ISearchProvider CreateSearchProvider(string mapProviderId, string apiKey);
    }
}
