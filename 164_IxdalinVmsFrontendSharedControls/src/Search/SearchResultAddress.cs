namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using Newtonsoft.Json;

    /// <summary>
    /// Contains address in search result.
    /// </summary>
    public class SearchResultAddress {
        /// <summary>
        /// When present and non-empty, this label takes precedence over the item title.
        /// </summary>
        [JsonProperty("label")]
        public string Label { get; set; }
    }
}
