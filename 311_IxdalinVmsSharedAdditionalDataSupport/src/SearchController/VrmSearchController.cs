using System;
using Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;
using log4net;

namespace Ixdalin.Vms.Shared.AdditionalData.Support.SearchController
{
    /// <summary>
    /// A session's search over recordings: start, cancel, and the results found so far.
    /// </summary>
    public interface IVrmSearchController<TSearchParameter> : IDisposable
    {
        Guid StartSearch(TSearchParameter searchParameter);

        bool CancelSearch();

        /// <summary>
        /// The state, progress and next rows of the current search; false when none was started.
        /// </summary>
        bool GetSearchResult(out SearchResult searchResult);
    }

    /// <summary>
    /// Makes and releases each session's search controller.
    /// </summary>
    public interface ISearchControllerProvider<TSearchParameter>
    {
        IVrmSearchController<TSearchParameter> CreateSearchController(string sessionId);

        void ReleaseSearchController(string sessionId);
    }

    /// <summary>
    /// What a session's search controller shares: its current job, guarded by SyncJob, and the
    /// scheduler starting its tasks.
    /// </summary>
    public abstract class VrmSearchController<TSearchParameter> : IVrmSearchController<TSearchParameter>
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(VrmSearchController<TSearchParameter>));

        protected VrmSearchController(string sessionId, IAsyncPollingTaskScheduler searchTaskScheduler)
        {
            SessionId = sessionId;
            SearchTaskScheduler = searchTaskScheduler;
            SyncJob = new object();
        }

        public string SessionId { get; private set; }

        protected object SyncJob { get; private set; }

        protected IAsyncPollingTaskScheduler SearchTaskScheduler { get; private set; }

        protected SearchJob<TSearchParameter> CurrentSearchJob { get; set; }

        public abstract Guid StartSearch(TSearchParameter searchParameter);

        public abstract bool CancelSearch();

        public bool GetSearchResult(out SearchResult searchResult)
        {
            lock (SyncJob)
            {
                searchResult = CurrentSearchJob == null ? null : CurrentSearchJob.GetSearchResult();
                return searchResult != null;
            }
        }

        protected void SetSearchJobState(SearchState state)
        {
            lock (SyncJob)
            {
                if (CurrentSearchJob != null)
                {
                    CurrentSearchJob.State = state;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CancelSearch();
            }
        }
    }
}
