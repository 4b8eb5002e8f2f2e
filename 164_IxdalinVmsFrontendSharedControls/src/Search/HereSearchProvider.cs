/*
 * Sends a search query, with ApiKey added, to the autosuggest endpoint and turns the JSON reply
 * into result items. A failing HTTP status throws HttpRequestException. A reply that deserializes
 * to null, or that has no items, gives an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search
{
    /// <summary>
    /// Searches addresses and places with the HERE autosuggest service, with the map provider's API key.
    /// </summary>
    public class HereSearchProvider : ISearchProvider, IRequiresApiKey
    {
        /// <summary>
        /// One client is shared by all instances and reused for every request; proxies get the
        /// logged-on user's Windows credentials.
        /// </summary>
        private static readonly HttpClient HttpClient = new HttpClient(new HttpClientHandler { DefaultProxyCredentials = CredentialCache.DefaultNetworkCredentials });

        public string ApiKey { get; set; }

        public async Task<IEnumerable<SearchResultItem>> SearchAsync(SearchQuery searchQuery)
        {
            var uri = SearchUriBuilder.NewBuilder().WithAutosuggestEndpoint().BuildUri(searchQuery.WithApiKey(ApiKey));
            using (var response = await HttpClient.GetAsync(uri).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<SearchResultItems>(json)?.Items ?? Enumerable.Empty<SearchResultItem>();
            }
        }
    }
}
