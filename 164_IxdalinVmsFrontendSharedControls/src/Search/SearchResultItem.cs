/*
 * Maps one item of the search response JSON, whose Title prefers the address label.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using Newtonsoft.Json;

    /// <summary>
    /// Contains search result item.
    /// </summary>
    public class SearchResultItem {
        private string title;

        [JsonProperty("title")]
        public string Title {
            get {
                // If the address has a non-empty label, Title returns the label and the JSON
                // "title" is still stored but hidden; with no address or an empty label, the
                // stored title is returned.
                if (!string.IsNullOrEmpty(Address?.Label)) {
                    return Address.Label;
                }

                return title;
            }

            set { this.title = value; }
        }

        [JsonProperty("address")]
        public SearchResultAddress Address { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("mapView")]
        public SearchResultMapView MapView { get; set; }

        [JsonProperty("position")]
        public SearchResultPosition Position { get; set; }
    }
}
