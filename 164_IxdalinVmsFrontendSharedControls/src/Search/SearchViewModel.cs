/*
 * Drives the map search box. Each changed text runs a synchronous hotspot lookup and an unawaited
 * web lookup, and the two result sets are merged into SearchResults with hotspots first. Choosing
 * a result runs its action, which queues an animated move to the location and marks it as a point
 * of interest. Web hits zoom to fit their map-view box, while hotspots use a fixed zoom level. A
 * version counter stops an older web response from replacing newer results.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using Ixdalin.Frontend.Framework.Common;

    public class SearchViewModel : BindableBase {
        private const int SearchResultLimit = 5;
        private const double HotspotZoomLevel = 21.1;

        public static TimeSpan AnimationDuration = TimeSpan.FromSeconds(1.0f);

        private readonly IMapCoreViewModel mapViewModel;
        private readonly IHotspotSearchProvider hotspotSearchProvider;
        private readonly Func<bool> isGeoMapEnabled;
        private readonly ISearchProvider searchProvider;
        private IEnumerable<SearchResultViewModel> searchResults;
        private string searchText = string.Empty;

        /// <summary>
        /// Both sets start empty so results can be merged before either query has answered.
        /// </summary>
        private IEnumerable<SearchResultViewModel> webSearchResult = Enumerable.Empty<SearchResultViewModel>();
        private IEnumerable<SearchResultViewModel> hotspotSearchResult = Enumerable.Empty<SearchResultViewModel>();
        private int webQueryVersion;

        private SearchResultViewModel selectedResult;
        private bool isSearchResultAvailable;

        public SearchViewModel(ISearchProvider searchProvider, IMapCoreViewModel mapViewModel, IHotspotSearchProvider hotspotSearchProvider, Func<bool> isGeoMapEnabled) {
            this.mapViewModel = mapViewModel;
            this.hotspotSearchProvider = hotspotSearchProvider;
            this.isGeoMapEnabled = isGeoMapEnabled;
            this.searchProvider = searchProvider;
        }

        public string SearchText {
            get => this.searchText;
            set {
                // Null, or text equal to the stored text once trimmed, starts no search, yet the
                // untrimmed value is still stored. Example: with "park" stored, "park " starts
                // nothing but is stored as "park ".
                if (value?.Trim().Equals(this.searchText, StringComparison.Ordinal) == false) {
                    // Empty text, and text equal to the selected result's title, start no search.
                    if (!value.Equals(this.selectedResult?.Title, StringComparison.Ordinal) && !string.IsNullOrEmpty(value)) {
                        this.QueryHotspots(value);
                        this.QueryWebAsync(value);
                    }
                }

                this.searchText = value;
            }
        }

        public bool IsSearchResultAvailable {
            get => this.isSearchResultAvailable;
            set => this.SetProperty(ref this.isSearchResultAvailable, value);
        }

        public SearchResultViewModel SelectedResult {
            get => this.selectedResult;
            set {
                this.SetProperty(ref this.selectedResult, value);
                // Activate runs on every non-null assignment, including setting the same result
                // again.
                value?.Activate();
            }
        }

        public IEnumerable<SearchResultViewModel> SearchResults {
            get => this.searchResults;
            set {
                // Clearing the selection first keeps the previous list's item from staying
                // selected.
                this.SelectedResult = null;

                this.SetProperty(ref this.searchResults, value);
            }
        }

        private async System.Threading.Tasks.Task QueryWebAsync(string text) {
            // The version is taken before the await. If query 4 starts while query 3 is pending, 3
            // later sees 3 != 4 and returns without touching the results. When the geo map is off,
            // web results are cleared without that check.
            var version = ++this.webQueryVersion;
            if (this.isGeoMapEnabled()) {
                var query = SearchQuery
                    .NewQuery()
                    .WithSearchText(text)
                    .WithResultLimit(SearchResultLimit)
                    .WithAtLocation(this.mapViewModel.ViewportState.Center.Latitude, this.mapViewModel.ViewportState.Center.Longitude);

                var searchResultItems = await this.searchProvider.SearchAsync(query);
                if (version != this.webQueryVersion) {
                    return;
                }
                this.webSearchResult = searchResultItems
                    .Select(item => new SearchResultViewModel(item.Title, SearchResultType.Web, () => this.Activate(item)))
                    .ToArray();
            } else {
                this.webSearchResult = Enumerable.Empty<SearchResultViewModel>();
            }

            // Runs only for the most recent query, so an older, slower response cannot replace
            // newer web results.
            this.UpdateSearchResult();
        }

        private void QueryHotspots(string text) {
            var hotspotSearchQuery = new HotspotSearchQuery(SearchResultLimit, text);
            var hotspotSearchResults = this.hotspotSearchProvider.Search(hotspotSearchQuery);
            // Results are made into an array now, and each one moves the map to its hotspot
            // location at HotspotZoomLevel.
            this.hotspotSearchResult = hotspotSearchResults.Select(item => new SearchResultViewModel(item.Title, SearchResultType.Hotspot, () => this.Activate(item.Location, HotspotZoomLevel, item.Title))).ToArray();
            this.UpdateSearchResult();
        }

        private void UpdateSearchResult() {
            // Every call builds a new array, so the SearchResults setter also clears the
            // selection.
            this.SearchResults = this.hotspotSearchResult.Concat(this.webSearchResult).ToArray();
        }

        private void Activate(SearchResultItem item) {
            this.Activate(new GeoLocation(item.Position.Latitude, item.Position.Longitude), this.CalculateZoomLevel(item, this.mapViewModel.ViewportState.RenderSize.Width), item.Title);
        }

        private void Activate(GeoLocation location, double zoomlevel, string title) {
            // The move is queued on the current thread's dispatcher, and the viewport rotation is
            // read when the move runs, so the map keeps its rotation.
            Dispatcher.CurrentDispatcher.InvokeAsync(() => {
                var target = ViewportStateTarget.CreateWithZoomLevel(location, zoomlevel, this.mapViewModel.ViewportState.ViewportRotation, AnimationDuration);
                this.mapViewModel.MoveTo(target);
                this.mapViewModel.ActivatePointOfInterest(location);
            });
        }

        private double CalculateZoomLevel(SearchResultItem searchResultItem, double viewportWidth) {
            // Items without a map view fall back to zoom 15.
            double zoomLevel = 15;

            if (searchResultItem.MapView != null) {
                var topLeftCoordinates = new GeoLocation(searchResultItem.MapView.North, searchResultItem.MapView.West);
                var bottomRightCoordinates = new GeoLocation(searchResultItem.MapView.South, searchResultItem.MapView.East);

                var topLeft = WebMercatorProjection.Transform(topLeftCoordinates);
                var bottomRight = WebMercatorProjection.Transform(bottomRightCoordinates);
                var dx = (bottomRight.X - topLeft.X);

                // Solves viewportWidth = 256 * 2^zoom * dx for zoom. With width 1024 and dx
                // 0.001953125, the ratio is 1024 / 0.5 = 2048, giving zoom 11. A dx of zero makes
                // the ratio, and so the zoom, infinite.
                zoomLevel = Math.Log(viewportWidth / (256 * dx)) / Math.Log(2);
            }

            return zoomLevel;
        }
    }
}
