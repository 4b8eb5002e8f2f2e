/*
 * Runs one event search per call. GetSearchResult creates an EventSearch, passes all arguments to
 * DoSearch, and disposes the instance as soon as DoSearch returns. Two search-session callbacks
 * feed the instance. The progress handler sets syncEvent when progress reaches 100, and the result
 * handler appends each non-null result to the results list while holding a lock on the instance.
 * Dispose closes the wait handle once, and later calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixdalin.VideoSDK.MediaDatabase;
using SearchResult = Ixdalin.VideoSDK.MediaDatabase.SearchResult;

namespace Ixdalin.Vms.VsdkToDibosAdapter.Imp.Search
{
    internal sealed partial class EventSearch : IDisposable
    {
        #region Fields

        /// <summary>
        /// Starts unsignaled and is set only when SearchSessionProgress sees a progress of exactly
        /// 100.
        /// </summary>
        private readonly ManualResetEvent syncEvent = new ManualResetEvent(false);
        private readonly List<Ixdalin.VideoSDK.GCALib.ISearchResult> results = new List<Ixdalin.VideoSDK.GCALib.ISearchResult>();
        private bool supportsNumEvents;
        private bool reverse;
        private Ixdalin.VideoSDK.MediaDatabase.SearchSession searchSession;
        private bool isDisposed;

        #endregion

        #region Interface

        public static IEnumerable<Ixdalin.VideoSDK.GCALib.ISearchResult> GetSearchResult(int trackId,
                Ixdalin.VideoSDK.GCALib.IMediaDatabase mediaDatabase, IEnumerable<EventTypeEnum> eventTypes, DateTime start, DateTime end,
                int timeout, int hitsNumber, Cctv.VideoApi.Utility.IVideoSdkThreadExecutionContext videoSdkThreadExecutionContext)
        {
            using (EventSearch eventSearch = new EventSearch())
            {
                return eventSearch.DoSearch(trackId, mediaDatabase, eventTypes, start, end, timeout, hitsNumber,
                    videoSdkThreadExecutionContext);
            }
        }

        private void SearchSessionProgress(int progress, Ixdalin.VideoSDK.MediaDatabase.SearchSession pSearchSession)
        {
            // Intermediate values such as 50 or 99 are ignored, so a session that never reports
            // 100 leaves syncEvent unset.
            if (progress == 100)
            {
                syncEvent.Set();
            }
        }

        private void SearchSessionResultAvailable(SearchTypeEnum type, SearchResult pResult,
            Ixdalin.VideoSDK.MediaDatabase.SearchSession pSearchSession)
        {
            // Locking the instance keeps appends from interleaving with any other code that locks
            // the same object.
            lock (this)
            {
                if (pResult != null)
                {
                    // The cast throws InvalidCastException if the session result does not
                    // implement the GCALib interface.
                    results.Add((Ixdalin.VideoSDK.GCALib.ISearchResult)pResult);
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Closing the wait handle releases its native handle.
                        syncEvent.Close();
                    }
                }
                finally
                {
                    // Setting the flag in finally means a Close that throws still marks the object
                    // disposed, so a repeated Dispose skips the body.
                    isDisposed = true;
                }
            }
        }

        #endregion
    }
}
