namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using Newtonsoft.Json;

    /// <summary>
    /// Contains latitude and longitude in the search result.
    /// </summary>
    public class SearchResultPosition {
        /// <summary>
        /// Position in degrees; SearchViewModel turns it into the location the map moves to.
        /// </summary>
        [JsonProperty("lat")]
        public double Latitude { get; set; }

        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }
}
