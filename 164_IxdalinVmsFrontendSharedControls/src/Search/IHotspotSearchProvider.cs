using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search
{
    /// <summary>
    /// Finds hotspots by query without any network call, so results are available at once.
    /// </summary>
    public interface IHotspotSearchProvider
    {
        /// <summary>
        /// Searching named hotspots synchronously - meaning that a user need not wait for a
        /// server to respond. This allows the map control to implement autofill functionality.
        /// </summary>
        IEnumerable<HotspotSearchResult> Search(HotspotSearchQuery query);
    }
}
