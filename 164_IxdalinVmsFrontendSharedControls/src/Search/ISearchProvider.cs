using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search
{
    /// <summary>
    /// Tells hotspot results apart from results that come from a web service.
    /// </summary>
    public enum SearchResultType
    {
        Hotspot,
        Web
    }

    /// <summary>
    /// An asynchronous search that may call web services, unlike IHotspotSearchProvider, which
    /// answers synchronously.
    /// </summary>
    public interface ISearchProvider
    {
        /// <summary>
        /// Searching named hotspots asynchronously via web services or e.g. submitting them to the API
        /// of the video management system. Allows to provide complex search criteria with certain defaults.
        /// </summary>
        /// <param name="searchQuery">Search query</param>
        Task<IEnumerable<SearchResultItem>> SearchAsync(SearchQuery searchQuery);
    }
}
