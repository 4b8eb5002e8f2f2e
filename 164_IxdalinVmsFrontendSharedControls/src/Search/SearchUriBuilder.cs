/*
 * Turns a SearchQuery into the GET URI for the web search. Callers create a builder with
 * NewBuilder, pick the endpoint with WithAutosuggestEndpoint, then call BuildUri. BuildUri copies
 * the query's pre-formatted strings into query parameters, skipping any that are null or empty.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using System;
    using System.Text;

    /// <summary>
    /// Generates the url to perform the web search.
    /// </summary>
    public class SearchUriBuilder {
        private SearchUriBuilder() { }

        /// <summary>
        /// Gets the GeoSearch API endpoint.
        /// </summary>
        public string Endpoint { get; private set; }

        public static SearchUriBuilder NewBuilder() {
            return new SearchUriBuilder();
        }

        public SearchUriBuilder WithAutosuggestEndpoint() {
            this.Endpoint = "autosuggest";
            return this;
        }

        /// <summary>
        /// Generates the URL for a query to perform a GET request.
        /// </summary>
        /// <param name="query"> An instance of <see cref="SearchQuery"/>.</param>
        /// <returns>The service url.</returns>
        public Uri BuildUri(SearchQuery query) {
            if (query == null) {
                throw new ArgumentNullException(nameof(query));
            }

            // The endpoint check comes before any URI text is built, so a builder without an
            // endpoint fails here for every query.
            if (string.IsNullOrEmpty(this.Endpoint)) {
                throw new InvalidOperationException("The property Endpoint should be defined before an uri could be created.");
            }

            // The endpoint name fills both the first host label and the path segment, so
            // "autosuggest" appears twice in the URI.
            var uri = new Uri(string.Format("https://{0}.search.hereapi.com/v1/{0}", this.Endpoint));
            var queryBuilder = new StringBuilder();
            // The SearchQuery With methods clear one of bounding box and at-location whenever they
            // set the other. That leaves at most one of the two parameters, and that parameter
            // opens the query string without a leading "&".
            if (!string.IsNullOrEmpty(query.BoundingBox)) {
                queryBuilder.Append("in=bbox:").Append(query.BoundingBox);
            }

            if (!string.IsNullOrEmpty(query.AtLocation)) {
                queryBuilder.Append("at=").Append(query.AtLocation);
            }

            // ResultLimit defaults to "5", so a limit is present unless it is set otherwise. The
            // search text arrives with spaces already turned into plus signs.
            if (!string.IsNullOrEmpty(query.ResultLimit)) {
                queryBuilder.Append("&limit=").Append(query.ResultLimit);
            }

            if (!string.IsNullOrEmpty(query.SearchText)) {
                queryBuilder.Append("&q=").Append(query.SearchText);
            }

            if (!string.IsNullOrEmpty(query.ApiKey)) {
                queryBuilder.Append("&apiKey=").Append(query.ApiKey);
            }

            // UriBuilder keeps the scheme, host and path of the base URI and attaches the
            // assembled text as the query.
            return new UriBuilder(uri) {
                Query = queryBuilder.ToString()
            }.Uri;
        }
    }
}
