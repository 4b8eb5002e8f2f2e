namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search
{
    /// <summary>
    /// A search among the map's hotspots: the text and the most results wanted.
    /// </summary>
    public class HotspotSearchQuery
    {
        public HotspotSearchQuery(int maxResults, string text)
        {
            MaxResults = maxResults;
            Text = text;
        }

        public int MaxResults { get; }

        public string Text { get; }
    }

    /// <summary>
    /// A hotspot found by a search: its title and where it is.
    /// </summary>
    public class HotspotSearchResult
    {
        public HotspotSearchResult(string title, GeoLocation location)
        {
            Title = title;
            Location = location;
        }

        public string Title { get; }

        public GeoLocation Location { get; }
    }
}
