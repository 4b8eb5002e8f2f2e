using System;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.TileSources
{
    /// <summary>
    /// Source of map tiles. Must be registered using the TileSourceManager in order to keep track of all sources
    /// known by the map control. The map control will report the reference to the singleton instance of the
    /// TileSourceManager to a matching tile source during registration.
    /// </summary>
    public interface ITileSource
    {
        /// <summary>
        /// Returns a string that uniquely identifies the tile source and that can be used by the
        /// application to inform the MapControl about a specific tile source to use by name.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Returns a display name suitable for displaying a tile source option in the GUI for selecting a tile source
        /// </summary>
        /// <remarks>
        /// A typical tile source naming includes the name of the tile source provider and what kind of tiles are
        /// described by the tile source.
        /// </remarks>
        string DisplayName { get; }

        /// <summary>
        /// Returns the Uri of a tile. Version 3.33.2 only supports absolute uris pointing to web sites
        /// supplying tiles. Future versions of VMS might allow for relative Uris pointing to tiles stored
        /// on hard disk or within a Map Control application.
        /// </summary>
        /// <param name="tileDescriptor"></param>
        /// <returns></returns>
        Uri GetUri(TileDescriptor tileDescriptor);

        /// <summary>
        /// Gets the max zoom level supported. Usually this is 4 - 18 and never more than 19.
        /// This is a safeguard preventing the map control from attempting to fetch tiles from a zoom
        /// level that does not exist. When additional VMS have been added at zoom levels above this
        /// level they will be represented in the map as a cluster containing one VMS.
        /// </summary>
        int MaxZoomLevel { get; }
    }
}
