/*
 * Runs one logbook video search for an additional-data search job and turns its result rows into
 * per-camera logbook entries. OnStartTask builds the search parameters from the job's time range,
 * cameras and attribute conditions, starts the remote search, marks the job in progress and begins
 * polling at a 500 ms interval. Each poll reads the remote search state. On a final state, polling
 * stops and the task either signals an error or fetches the result, records the oldest event time,
 * keeps the entries for the job's cameras and signals finished. Cancelling forwards the cancel to
 * the logbook service and marks the job cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.AdditionalDataSearchService.SearchClients;
using Ixdalin.Vms.Shared.AdditionalData.Support.AsyncPollingTasks;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;
using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;
using log4net;
using SearchParameter = Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch.SearchParameter;
using SearchState = Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch.SearchState;
using SearchResultRow = Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch.SearchResultRow;
using LogbookSearchParameter = Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch.SearchParameter;
using LogbookSearchState = Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch.SearchState;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AdditionalDataSearchService.SearchTasks
{
    internal class LogbookSearchTask : AsyncPollingTask
    {
        private const int PollingIntervallInMilliseconds = 500;
        private readonly ILogbookSearch logbookSearchService;
        /// <summary>
        /// Passed to the base task together with the job's cancellation token, so a single polling
        /// worker serves this search.
        /// </summary>
        private const int Concurrency = 1;
        private static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(LogbookSearchTask));
        /// <summary>
        /// Filled only once, in OnPollRequest, after the remote search reaches the Finished state;
        /// it stays empty on error, cancel or exception.
        /// </summary>
        private readonly List<LogbookEntry> foundLogbookEntries = new List<LogbookEntry>();
        private readonly object syncResults = new object();

        public LogbookSearchTask(SearchJob<SearchParameter> searchJob, ILogbookSearch logbookSearchService) : base(searchJob.CancellationToken, Concurrency)
        {
            SearchJob = searchJob;
            // Stays DateTime.MaxValue unless a search finishes successfully and OldestEventTimeUtc
            // overwrites it.
            LogbookStartTimeUtc = DateTime.MaxValue;
            this.logbookSearchService = logbookSearchService;
        }

        public SearchJob<SearchParameter> SearchJob { get; private set; }

        /// <summary>
        /// Hands out the same list instance that OnPollRequest fills, not a copy; the lock covers
        /// only the read of the reference.
        /// </summary>
        public List<LogbookEntry> SearchResults
        {
            get
            {
                lock (syncResults)
                {
                    return foundLogbookEntries;
                }
            }
        }

        /// <summary>
        /// DateTime of the oldest found logbook entry
        /// </summary>
        public DateTime LogbookStartTimeUtc { get; set; }

        /// <summary>
        /// If the search cannot be started, this returns false before the job state is touched or
        /// polling begins.
        /// </summary>
        protected override bool OnStartTask()
        {
            if (!StartLogbookSearch())
            {
                return false;
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Logbook search task has been started!");
            }

            // The job is marked in progress before polling starts, so the first poll already sees
            // the job as running.
            SearchJob.State = SearchState.InProgress;

            return StartPolling(PollingIntervallInMilliseconds);
        }

        /// <summary>
        /// Non-final states return true and leave polling running; false is returned only when a
        /// non-critical exception is caught.
        /// </summary>
        protected override bool OnPollRequest()
        {
            try
            {
                var state = logbookSearchService.GetSearchState();

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Logbook search task | polling search state | '{0}'", state);
                }

                if (IsFinalStateReached(state))
                {
                    // Allow logbook backhand search to "complete" the remaining 10%
                    SearchJob.Progress = 0.1;

                    StopPolling();

                    if (IsError(state))
                    {
                        Logger.WarnFormat("The logbook search task finished with an error (last search state is '{0}')", state);
                        SignalError();
                    }
                    else
                    {
                        // The result is fetched only on the Finished state; error states never
                        // call GetSearchResult.
                        var searchResult = logbookSearchService.GetSearchResult();

                        LogbookStartTimeUtc = searchResult.OldestEventTimeUtc;

                        if (Logger.IsDebugEnabled)
                        {
                            LogSearchResults(searchResult.SearchResultList);
                        }

                        Logger.InfoFormat("Logbook search task | search finished with {0} results, timestamp of oldest logbook entry: {1} (UTC)", searchResult.SearchResultList.Length, LogbookStartTimeUtc);

                        // A row contributes one entry per triggered camera that is also in the
                        // job's camera list. For example, a row triggered by cameras A and B, with
                        // only A requested, yields one entry for A with the row's event time. If
                        // both are requested, it yields two entries with the same time.
                        foreach (var resultRow in searchResult.SearchResultList)
                        {
                            foreach (var cameraGuid in resultRow.CamerasTriggeredGuids)
                            {
                                if (SearchJob.SearchParameter.Cameras.Contains(cameraGuid))
                                {
                                    var logbookEntry = new LogbookEntry
                                    {
                                        EventDateTimeUtc = resultRow.EventTimeUtc,
                                        CameraId = cameraGuid
                                    };
                                    foundLogbookEntries.Add(logbookEntry);
                                }
                            }
                        }

                        SignalFinished();
                    }
                }
            }
            catch (Exception exception)
            {
                // Critical exceptions propagate to the caller; all others are logged and end this
                // poll with false.
                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }

                Logger.ErrorFormat("The logbook search task failed with an exception: {0}", exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on cancellation: it asks the service to cancel the remote search when a service
        /// exists, and it always sets the job state to Cancelled.
        /// </summary>
        protected override void OnCanceled()
        {
            if (logbookSearchService != null)
            {
                logbookSearchService.CancelSearch();
            }

            SearchJob.State = SearchState.Cancelled;
        }

        /// <summary>
        /// Finished and the six error states handled by IsError count as final; every other state
        /// keeps polling.
        /// </summary>
        private static bool IsFinalStateReached(LogbookSearchState searchState)
        {
            if (LogbookSearchState.Finished == searchState || IsError(searchState))
            {
                return true;
            }

            return false;
        }

        private static bool IsError(LogbookSearchState searchState)
        {
            if (LogbookSearchState.SearchParametersInvalid == searchState || LogbookSearchState.ServerConnectionTimeOut == searchState ||
                LogbookSearchState.UnknownDevices == searchState ||
                LogbookSearchState.BadQuery == searchState || LogbookSearchState.QueryExecutionFailed == searchState ||
                LogbookSearchState.InternalError == searchState)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when the service is missing or disabled, when no parameters are built,
        /// when StartSearch reports failure, or when a non-critical exception is caught.
        /// </summary>
        private bool StartLogbookSearch()
        {
            var success = false;

            try
            {
                if (logbookSearchService == null || !logbookSearchService.IsSearchEnabled())
                {
                    Logger.WarnFormat("Logbook search service is not available, therefore a logbook search for additional data is not possible!");
                    return success;
                }

                LogbookSearchParameter logbookSearchParameter = CreateLogbookSearchParameter();
                if (logbookSearchParameter == null)
                {
                    Logger.ErrorFormat("Cannot create logbook search parameters. Logbook search failed as it cannot be started (search job id '{0}')!", SearchJob.Id);
                    return success;
                }

                success = logbookSearchService.StartSearch(logbookSearchParameter);

                if (Logger.IsDebugEnabled && success)
                {
                    Logger.DebugFormat("Logbook search task | logbook search has been started");
                }
            }
            catch (Exception exception)
            {
                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }

                Logger.ErrorFormat("Exception when trying to start a logbook search for search job id '{0}': {1}", SearchJob.Id, exception);
            }
          
            return success;
        }

        /// <summary>
        /// Open ends of the job's time range are widened: a missing start becomes 1900-01-01 and a
        /// missing end becomes DateTime.MaxValue. The search is a video search with no event
        /// filter, and the job's camera list is used directly as the device filter.
        /// </summary>
        private LogbookSearchParameter CreateLogbookSearchParameter()
        {
            var logbookSearchParameter = new LogbookSearchParameter
            {
                MaxRowCount = 1000, // the Logbook server limits the maximum rows to 1000 (but only for video search results)
                IsVideoSearch = true,
                StartTimeUtc = SearchJob.SearchParameter.StartTimeUtc ?? new DateTime(1900, 1, 1),
                EndTimeUtc = SearchJob.SearchParameter.EndTimeUtc ?? DateTime.MaxValue,
                EventFilter = null,

                DeviceFilter = SearchJob.SearchParameter.Cameras,
                AdditionalDataFilter = CreateAdditionalDataFilter(SearchJob.SearchParameter.AttributeFilter)
            };

            return logbookSearchParameter;
        }

        /// <summary>
        /// A null or empty condition list yields null, meaning no additional-data filter. Otherwise
        /// each condition's AttributeId is translated to the logbook's short id, and conditions
        /// with unknown ids are dropped. For example, conditions for ids X and Y, where only X maps
        /// to short id 7, give one filter value with short id 7. If none match, the result is an
        /// empty array, not null.
        /// </summary>
        private AdditionalDataValue[] CreateAdditionalDataFilter(AttributeCondition[] attributeFilter)
        {
            if (attributeFilter == null || attributeFilter.Length == 0)
            {
                return null;
            }
  
            // The attribute map is read from the service once per call, and only when there are
            // conditions to translate.
            var storedAttributeIds = ReadStoredAttributeIds();

            var filter = new List<AdditionalDataValue>();
            foreach (var attributeCondition in attributeFilter)
            {
                if (storedAttributeIds.ContainsKey(attributeCondition.AttributeId))
                {
                    var dataValue = new AdditionalDataValue
                    {
                        AttributeShortId = storedAttributeIds[attributeCondition.AttributeId],
                        Value = attributeCondition.AttributeValue
                    };

                    filter.Add(dataValue);
                }
                else if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Logbook database does not contain any additional data with an attribute having id '{0}'.", attributeCondition.AttributeId);
                }
            }

            return filter.ToArray();
        }
       
        /// <summary>
        /// Maps each attribute id known to the logbook service to its short id. A null or empty
        /// service answer gives an empty map. Duplicate AttributeId values make ToDictionary throw,
        /// and the exception lands in StartLogbookSearch's handler.
        /// </summary>
        private Dictionary<string, int> ReadStoredAttributeIds()
        {
            var attributesFromLogbookDb = new Dictionary<string, int>();
            var attributes = logbookSearchService.GetAdditionalDataAttributes();
            if (attributes != null && attributes.Length > 0)
            {
                attributesFromLogbookDb = attributes.ToDictionary(o => o.AttributeId, o => o.AttributeShortId);
            }

            return attributesFromLogbookDb;
        }
        
        /// <summary>
        /// Called only when debug logging is on. Its own catch keeps a logging failure from
        /// aborting result processing in OnPollRequest, while critical exceptions are still
        /// rethrown.
        /// </summary>
        private static void LogSearchResults(SearchResultRow[] resultRows)
        {
            try
            {
                Logger.DebugFormat("Logbook search results:");
                foreach (var resultRow in resultRows)
                {
                    Logger.DebugFormat("\tLogging Time {0} (UTC) | Event Time {1} (UTC) | Event '{2}' | Triggered Cameras: '{3}' | Devices: '{4}'", 
                        resultRow.LoggingTimeUtc,
                        resultRow.EventTimeUtc,
                        resultRow.EventName,
                        resultRow.CamerasTriggered,
                        resultRow.Devices);
                    // Each additional-data value of the row is logged on its own indented line,
                    // shown by short id rather than by attribute id.
                    foreach (var data in resultRow.AdditionalData)
                    {
                        Logger.DebugFormat("\t\t[{0}] = '{1}'",
                            data.AttributeShortId,
                            data.Value);
                    }
                }
            }
            catch (Exception exception)
            {
                if (ExceptionHandler.IsCritical(exception))
                {
                    throw;
                }

                Logger.ErrorFormat("Exception when logging search results: {0}", exception);
            }
        }
    }
}
