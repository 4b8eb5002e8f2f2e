using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.TileSources;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// Source of map tiles. Must be registered using the TileSourceManager in order to keep track of all sources
    /// known by the map control. The map control will report the reference to the singleton instance of the
    /// TileSourceManager to a matching tile source during registration.
    /// </summary>
    public interface ITileProvider
    {
        /// <summary>
        /// Gets an API that describes the source of this tile provider.
        /// </summary>
        ITileSource TileSource { get; }

        /// <summary>
        /// Fetches and returns the bytes of a JPG or PNG image representing
        /// a tile stored on a web server. Returns null if the tile does not exist
        /// on the webserver
        /// </summary>
        /// <param name="descriptor">Describes the tile to get</param>
        /// <returns>JPG or PNG imagedata or null if web server did not provide a tile at the given location</returns>
        Task<byte[]> GetAsync(TileDescriptor descriptor);

        /// <summary>
        /// Tests the tile provider for whether it can gain access to a tile.
        /// </summary>
        /// <returns>An error message or null if the tile provider was sucessful in gaining access to a tile.</returns>
        Task<string> TestAccessAsync();
    }
}
