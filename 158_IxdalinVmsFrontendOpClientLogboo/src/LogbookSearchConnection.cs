/*
 * Runs a logbook search through a remote service session on a thread-pool thread and reports its
 * progress to one caller-supplied callback. StartSearch stores the callback and queues Search,
 * which starts the search on the server and polls its state until it completes, ends in a stopping
 * state, or CancelSearch signals the shared cancel event. Every callback invocation goes through
 * CallSearchHandler under one lock, and CancelSearch clears the callback so later reports are
 * dropped. The session is disposed at the end of each search and of each attribute query.
 */
using System;
using System.Threading;

using Ixdalin.Vms.Shared.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;

namespace Ixdalin.Vms.Frontend.OpClient.LogbookSearchService
{
    public class LogbookSearchConnection : IDisposable
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(LogbookSearchClient));

        private readonly ISession<ILogbookSearchService> _session;

        private Action<SearchState, SearchResult> _searchHandler;

        /// <summary>
        /// Set by CancelSearch; the timed wait in Search then returns true, which ends the polling
        /// loop and sends a cancel request to the server.
        /// </summary>
        private readonly AutoResetEvent _cancelEvent = new AutoResetEvent(false);

        /// <summary>
        /// Milliseconds between two state polls in Search.
        /// </summary>
        private const int PollIntervall = 2000;

        private readonly Object _searchHandlerLock = new Object();

        public LogbookSearchConnection(ISession<ILogbookSearchService> session)
        {
            _session = session;
        }

        /// <summary>
        ///     Destructor.
        /// </summary>
        ~LogbookSearchConnection()
        {
            Dispose(false);
        }

        protected bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the cancel event is closed, and only when called through Dispose rather than the
        /// finalizer; the flag is set in finally so a throwing Close still marks the object
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
// dispose managed resources
                    _cancelEvent.Close();
                }
            }
            finally
            {
                IsDisposed = true;
            }
        }

        public void CancelSearch()
        {
            _cancelEvent.Set();
            // Canceled is reported before the handler is cleared, so the current caller still
            // hears it, while any report from the polling thread after that is dropped.
            CallSearchHandler(SearchState.Canceled, null);
            lock (_searchHandlerLock)
            {
                _searchHandler = null;
            }
        }

        public void StartSearch(SearchParameter searchParameter, Action<SearchState, SearchResult> searchAction)
        {
            lock (_searchHandlerLock)
            {
                _searchHandler = searchAction;
            }
            // StartSearch returns at once; every report for this search arrives on the pool
            // thread.
            ThreadPool.QueueUserWorkItem(o => Search(searchParameter));
        }

        public AdditionalDataAttribute[] GetAdditionalDataAttributes()
        {
            AdditionalDataAttribute[] result = { };
            try
            {
                result = _session.CallOperation(proxy => proxy.GetAdditionalDataAttributes());
            }
            catch (Exception exception)
            {
                Logger.DebugFormat("Endpoint: {0},{1},{2},{3}", _session.LogId, exception.GetType(), exception.Message, exception.StackTrace);
                // Failures are logged and reported as Fault to any registered handler, and the
                // empty array is returned.
                CallSearchHandler(SearchState.Fault, null);
            }
            finally
            {
                // Runs whether the call succeeded or failed, so the session serves this one query.
                _session.Dispose();
            }
            return result;
        }

        // Must call the search async since it can take a couple of minutes.
        private void Search(SearchParameter searchParameter)
        {
            try
            {
                _session.CallOperation(proxy => proxy.StartSearch(searchParameter));
                // Wait until server has finished
                SearchState state;
                // The state is checked right after starting and then after each 2000 ms wait; a
                // search that finishes after 5 s is seen on the fourth check, at about 6 s.
                do
                {
                    state = _session.CallOperation(proxy => proxy.GetSearchState());
                    if (state == SearchState.Completed)
                    {
                        SearchResult result = _session.CallOperation(proxy => proxy.GetSearchResult());
                        CallSearchHandler(state, result);
                        return;
                    }
                    // Intermediate states reach the handler with a null result before the stop
                    // check below.
                    CallSearchHandler(state, null);
                    if ((state == SearchState.TooMuchResults) ||
                        (state == SearchState.Canceled) ||
                        (state == SearchState.CriteriaNotSupported) ||
                        (state == SearchState.Fault) ||
                        (state == SearchState.ClientTimeout) ||
                        (state == SearchState.ServerTimeout))
                    {
                        return;
                    }
                }
                while (!_cancelEvent.WaitOne(PollIntervall, false));
                // Reached only when the cancel event was set during a wait.
                _session.CallOperation(proxy => proxy.CancelSearch());
            }
            catch (Exception exception)
            {
                Logger.DebugFormat("Endpoint: {0},{1},{2},{3}", _session.LogId, exception.GetType(), exception.Message, exception.StackTrace);
                CallSearchHandler(SearchState.Fault, null);
            }
            finally
            {
                _session.Dispose();
            }
        }

        private void CallSearchHandler(SearchState state, SearchResult result)
        {
            lock (_searchHandlerLock)
            {
                if (_searchHandler != null)
                {
                    // The handler runs while the lock is held, so StartSearch and CancelSearch
                    // wait until it returns.
                    _searchHandler(state, result);
                }
            }
        }
    }
}
