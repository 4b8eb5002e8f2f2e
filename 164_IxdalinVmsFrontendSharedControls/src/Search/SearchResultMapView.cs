namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using Newtonsoft.Json;

    /// <summary>
    /// Contains latitude and longitude in the search result.
    /// </summary>
    public class SearchResultMapView {
        /// <summary>
        /// Bounds of the suggested view in degrees; CalculateZoomLevel uses the west and east edges
        /// to fit the viewport.
        /// </summary>
        [JsonProperty("west")]
        public double West { get; set; }

        [JsonProperty("south")]
        public double South { get; set; }

        [JsonProperty("east")]
        public double East { get; set; }

        [JsonProperty("north")]
        public double North { get; set; }
    }
}
