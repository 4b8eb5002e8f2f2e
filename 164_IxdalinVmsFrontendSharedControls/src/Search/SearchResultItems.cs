namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Contains search result items which contains location point of interest.
    /// </summary>
    public class SearchResultItems {
        /// <summary>
        /// Null if the response has no "items" field.
        /// </summary>
        [JsonProperty("items")]
        public List<SearchResultItem> Items { get; set; }
    }
}
