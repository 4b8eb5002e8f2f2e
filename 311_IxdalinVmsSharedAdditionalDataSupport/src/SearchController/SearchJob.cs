using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;

namespace Ixdalin.Vms.Shared.AdditionalData.Support.SearchController
{
    /// <summary>
    /// One search: its parameter, state and progress, the rows found so far (handed out at most
    /// the given number per call), the cameras it failed for, and the token its tasks are
    /// cancelled by.
    /// </summary>
    public class SearchJob<TSearchParameter>
    {
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private readonly List<SearchResultRow> results = new List<SearchResultRow>();
        private readonly List<Guid> failedCameras = new List<Guid>();
        private readonly int maxSearchResultRowsPerCall;

        public SearchJob(TSearchParameter searchParameter, int maxSearchResultRowsPerCall)
        {
            Id = Guid.NewGuid();
            SearchParameter = searchParameter;
            this.maxSearchResultRowsPerCall = maxSearchResultRowsPerCall;
            State = SearchState.Start;
        }

        public Guid Id { get; private set; }

        public TSearchParameter SearchParameter { get; private set; }

        public SearchState State { get; set; }

        public double Progress { get; set; }

        public CancellationToken CancellationToken
        {
            get { return cancellation.Token; }
        }

        public Guid[] SearchFailures
        {
            get { lock (failedCameras) { return failedCameras.ToArray(); } }
        }

        public void Cancel()
        {
            cancellation.Cancel();
        }

        public void AddSearchResults(IEnumerable<SearchResultRow> rows)
        {
            lock (results)
            {
                results.AddRange(rows);
            }
        }

        public void AddSearchFailures(IEnumerable<Guid> cameras)
        {
            lock (failedCameras)
            {
                failedCameras.AddRange(cameras);
            }
        }

        /// <summary>
        /// The state, the progress and the next rows found (each row is handed out once).
        /// </summary>
        public SearchResult GetSearchResult()
        {
            lock (results)
            {
                int count = Math.Min(results.Count, maxSearchResultRowsPerCall);
                var rows = results.GetRange(0, count).ToArray();
                results.RemoveRange(0, count);
                return new SearchResult { SearchState = State, Progress = Progress, SearchResultList = rows };
            }
        }
    }
}
