namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using System;

    /// <summary>
    /// Defines the content and format of a query.
    /// </summary>
    public class SearchQuery {
        /// <summary>
        /// Instances are created only through NewQuery and then shaped by the chained With methods.
        /// </summary>
        private SearchQuery() { }

        /// <summary>
        /// Gets the result limit of the query.
        /// </summary>
        public string ResultLimit { get; private set; } = 5.ToString();

        /// <summary>
        /// Gets the search text of the query.
        /// </summary>
        public string SearchText { get; private set; }

        /// <summary>
        /// Gets the API key to authorize the request.
        /// </summary>
        public string ApiKey { get; private set; }

        /// <summary>
        /// Gets the bounding box defined by two geographic points for geosearch query.
        /// </summary>
        public string BoundingBox { get; private set; }

        /// <summary>
        /// Gets the AtLocation defined by latitude and longitude for geosearch query.
        /// </summary>
        public string AtLocation { get; private set; }

        public static SearchQuery NewQuery() {
            return new SearchQuery();
        }

        /// <summary>
        /// Spaces become plus signs so the text fits the query string; other characters pass
        /// through unchanged.
        /// </summary>
        public SearchQuery WithSearchText(string searchText) {
            if (searchText == null) {
                throw new ArgumentNullException(nameof(searchText));
            }

            SearchText = searchText.Replace(" ", "+");
            return this;
        }

        public SearchQuery WithApiKey(string apiKey) {
            if (string.IsNullOrWhiteSpace(apiKey)) {
                throw new ArgumentNullException(nameof(apiKey));
            }

            ApiKey = apiKey;
            return this;
        }

        /// <summary>
        /// A query carries either a bounding box or an at-location, never both, so setting one
        /// clears the other.
        /// </summary>
        public SearchQuery WithBoundingBox(double westLongitude, double southLatitude, double eastLongitude, double northLatitude) {
            AtLocation = null;
            // Invariant culture and N10 give ten decimals with a dot as separator; note that N
            // also inserts group separators above 999.
            BoundingBox = FormattableString.Invariant($"{westLongitude:N10},{southLatitude:N10},{eastLongitude:N10},{northLatitude:N10}");
            return this;
        }

        /// <summary>
        /// Clears any bounding box; coordinates are written latitude first, e.g.
        /// "48.1000000000,11.5000000000".
        /// </summary>
        public SearchQuery WithAtLocation(double latitude, double longitude) {
            BoundingBox = null;
            AtLocation = FormattableString.Invariant($"{latitude:N10},{longitude:N10}");
            return this;
        }

        /// <summary>
        /// Stored as text because the URI builder appends it verbatim; the default is "5".
        /// </summary>
        public SearchQuery WithResultLimit(int resultLimit) {
            ResultLimit = resultLimit.ToString();
            return this;
        }
    }
}
