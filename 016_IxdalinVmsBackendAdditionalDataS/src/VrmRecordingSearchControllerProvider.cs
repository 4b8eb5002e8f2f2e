/*
 * Creates a search controller per WCF session, each with its own polling task scheduler and a VSDK
 * archive reader factory. It keeps the controller and scheduler in a map keyed by session id and
 * disposes both when the session is released. All map access happens under syncControllers, so
 * sessions may be created and released from different threads.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    internal class VrmRecordingSearchControllerProvider : ISearchControllerProvider<RecordingSearchParameter>
    {
        // --------------------------------------------------------------
        // Private fields:
        // --------------------------------------------------------------
        private readonly Dictionary<string, Tuple<VrmRecordingSearchController, IAsyncPollingTaskScheduler>> sessionObjects = new Dictionary<string, Tuple<VrmRecordingSearchController, IAsyncPollingTaskScheduler>>();
        private readonly object syncControllers = new object();

        // --------------------------------------------------------------
        // Implemented interface ISearchControllerProvider<RecordingSearchParameter>:
        // --------------------------------------------------------------
        public IVrmSearchController<RecordingSearchParameter> CreateSearchController(string sessionId)
        {
            lock (syncControllers)
            {
                IAsyncPollingTaskScheduler newSearchTaskScheduler = new AsyncPollingTaskScheduler(10000);

                // ... at the moment there is just one implementation so fix it:
                var newSearchController = new VrmRecordingSearchController(sessionId, newSearchTaskScheduler, new VsdkArchiveReaderFactory());

                Tuple<VrmRecordingSearchController, IAsyncPollingTaskScheduler> newSessionObject = new Tuple<VrmRecordingSearchController, IAsyncPollingTaskScheduler>(newSearchController, newSearchTaskScheduler);

                // Dictionary.Add throws if the session id is already present, so a session must be
                // released before the same id is created again.
                sessionObjects.Add(sessionId, newSessionObject);

                return newSearchController;
            }
        }

        /// <summary>
        /// Unknown session ids are ignored, so releasing twice does nothing.
        /// </summary>
        public void ReleaseSearchController(string sessionId)
        {
            lock (syncControllers)
            {
                if (sessionObjects.ContainsKey(sessionId))
                {
                    VrmRecordingSearchController sc = sessionObjects[sessionId].Item1;
                    IAsyncPollingTaskScheduler ts = sessionObjects[sessionId].Item2;

                    // The entry is removed before disposal, so the id is free again even while its
                    // objects are being disposed. The scheduler is disposed before the controller.
                    sessionObjects.Remove(sessionId);

                    ((IDisposable)ts).Dispose();
                    sc.Dispose();
                }
            }
        }
    }
}
