/*
 * Supplies an enumerable of tile sources from a single factory call.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.TileSources
{
    public interface ITileSourceFactory
    {
        IEnumerable<ITileSource> GetTileSources();
    }
}
