/*
 * Gives each client session a WCF service instance that drives one search controller. StartSearch
 * validates and logs the request, then hands it to the controller. The client then polls
 * GetSearchResult and may call CancelSearch. Each controller refusal (false or an empty job id)
 * becomes a SearchFault so the client gets a typed error. When WCF disposes the session's
 * instance, any running search is cancelled.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;
using log4net;
using System.Globalization;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    /// <summary>
    /// PerSession gives each client session its own instance. Single concurrency serialises calls
    /// on that instance, so two calls from this service never drive the controller at the same
    /// time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    internal class RecordingSearchService : IAdditionalDataRecordingSearchService, IDisposable
    {
        // --------------------------------------------------------------
        // Private fields:
        // --------------------------------------------------------------
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RecordingSearchService));

        /// <summary>
        /// Does the actual searching. This class only validates, logs and turns the controller's
        /// false or empty results into faults.
        /// </summary>
        private readonly IVrmSearchController<RecordingSearchParameter> vrmSearchController;

        // --------------------------------------------------------------
        // Public:
        // --------------------------------------------------------------
        public RecordingSearchService(IVrmSearchController<RecordingSearchParameter> vrmSearchController)
        {
            this.vrmSearchController = vrmSearchController;

            // OperationContext.Current is dereferenced here, so an instance can only be built
            // inside a WCF call. The session id tags every log line of this instance.
            SessionId = OperationContext.Current.SessionId;

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("RecordingSearchService | service instance created | session id '{0}'", SessionId);
            }
        }

        public String SessionId { get; private set; }

        // --------------------------------------------------------------
        // Implemented contract "IAdditionalDataRecordingSearchService":
        // --------------------------------------------------------------
        public void StartSearch(RecordingSearchParameter recordingSearchParameter)
        {
            Logger.InfoFormat("AdditionalDataSearchService | StartSearch called | session id '{0}'", SessionId);

            // Logging comes before validation, so rejected requests also appear in the log.
            LogSearchParameter(recordingSearchParameter);

            // An invalid request never reaches the controller.
            if (!VerifyRecordingSearchParameters(recordingSearchParameter))
            {
                throw CreateFault("Invalid search parameters!");
            }

            // The new job id is only logged and is not returned to the client. Later calls address
            // the search through the session alone.
            Guid newSearchJobId = vrmSearchController.StartSearch(recordingSearchParameter);

            // Guid.Empty is read as the controller refusing the request, and is reported as a
            // search already running.
            if (newSearchJobId == Guid.Empty)
            {
                throw CreateFault("Another search has already been started!");
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("RecordingSearchService | StartRecordingSearch created search job id '{0}' | session id '{1}'", newSearchJobId, SessionId);
            }
        }

        public void CancelSearch()
        {
            Logger.InfoFormat("RecordingSearchService | CancelSearch called | session id '{0}'", SessionId);

            // False from the controller means there is no current job to cancel.
            if (!vrmSearchController.CancelSearch())
            {
                throw CreateFault("No search has been started!");
            }
        }

        /// <summary>
        /// Polled by the client after StartSearch. The controller fills the result through the out
        /// parameter and returns false when no search exists for this session.
        /// </summary>
        public SearchResult GetSearchResult()
        {
            SearchResult result;

            if (!vrmSearchController.GetSearchResult(out result))
            {
                throw CreateFault("No search has been started!");
            }

            // The per-row dump is costly, so it runs only at debug level.
            if (Logger.IsDebugEnabled)
            {
                LogSearchResults(result);
            }

            return result;
        }

        // --------------------------------------------------------------
        // Private:
        // --------------------------------------------------------------

        private bool VerifyRecordingSearchParameters(RecordingSearchParameter recordingSearchParameter)
        {
            // Checks the rules one by one and returns false at the first one broken, so only the
            // first problem is found. A null request fails here before any property is read.
            if (recordingSearchParameter == null)
            {
                return false;
            }

            // At least one row per call is required. The value becomes the page size of the
            // SearchJob the controller creates.
            if (recordingSearchParameter.MaxSearchResultRowsPerCall <= 0)
            {
                return false;
            }

            if (recordingSearchParameter.RecordingInfos == null || recordingSearchParameter.RecordingInfos.Length == 0)
            {
                return false;
            }

            foreach (RecordingInfo recordingInfo in recordingSearchParameter.RecordingInfos)
            {
                // Each recording needs at least one recorder URI, and every URI must be non-empty.
                // The controller later creates one task per URI.
                if (recordingInfo.RecorderConnectionUri == null || recordingInfo.RecorderConnectionUri.Length == 0)
                {
                    return false;
                }

                foreach (var recorderConnectionUri in recordingInfo.RecorderConnectionUri)
                {
                    if (string.IsNullOrEmpty(recorderConnectionUri))
                    {
                        return false;
                    }
                }

                // The camera must have a non-empty id, a non-empty network address and a number of
                // at least 1.
                if (recordingInfo.Camera == Guid.Empty || string.IsNullOrEmpty(recordingInfo.CameraNetworkAddress) || recordingInfo.CameraNumber <= 0)
                {
                    return false;
                }

                if (recordingInfo.TimeIntervalsUtc == null || recordingInfo.TimeIntervalsUtc.Length == 0)
                {
                    return false;
                }

                // Only intervals with both ends set are checked. An interval with one or both ends
                // null is accepted unchecked, and an end equal to its start also passes.
                foreach (SearchInterval timeInterval in recordingInfo.TimeIntervalsUtc)
                {
                    if (timeInterval.StartTimeUtc != null && timeInterval.EndTimeUtc != null)
                    {
                        if (timeInterval.EndTimeUtc < timeInterval.StartTimeUtc)
                        {
                            Logger.WarnFormat("Invalid recording search parameters: End time lies before start time. (SessionId: '{0}')!", SessionId);
                            return false;
                        }

                        // The start is compared with the current UTC time. For example, a start
                        // only one second ahead rejects the whole request.
                        DateTime utcNow = DateTime.UtcNow;
                        if (timeInterval.StartTimeUtc > utcNow)
                        {
                            Logger.WarnFormat("Invalid recording search parameters: Start time lies in the future. (SessionId: '{0}')!", SessionId);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Puts the message both in the fault detail and in the reason text, then logs it. It
        /// returns the exception instead of throwing it, so callers write "throw CreateFault(...)"
        /// and the throw stays visible at the call site.
        /// </summary>
        private FaultException<SearchFault> CreateFault(String msg)
        {
            var faultException = new FaultException<SearchFault>(new SearchFault { Message = msg }, msg);
            Logger.WarnFormat("RecordingSearchService: SessionId: '{0}', Fault: '{1}' thrown!", SessionId, faultException);
            return faultException;
        }

        /// <summary>
        /// A null or empty result list logs nothing, not even the search state or progress.
        /// </summary>
        private void LogSearchResults(SearchResult searchResult)
        {
            if (searchResult == null || searchResult.SearchResultList == null || searchResult.SearchResultList.Length == 0)
            {
                return;
            }

            // Exceptions while logging are swallowed unless critical, so a logging problem cannot
            // turn a valid result into a failed call.
            try
            {
                Logger.DebugFormat("Search Results | session id {0}", SessionId);

                Logger.DebugFormat("\tSearch state = '{0}', Progress = '{1}', Result Rows = {2}", searchResult.SearchState, searchResult.Progress, searchResult.SearchResultList.Length);

                foreach (var searchResultRow in searchResult.SearchResultList)
                {
                    // Nullable alarm times and the attribute array are written as "<null>" when
                    // missing, so one incomplete row does not throw.
                    Logger.DebugFormat("\t\tCamera id '{0}' | Recording Time (Utc) = '{1}' | Event '{2}' | Device '{3}', id '{4}' | Type '{5}' | PreAlarmTime {6}, PostAlarmTime {7} | Track id {8} | found {9} attributes",
                        searchResultRow.Camera,
                        searchResultRow.Record.RecordingTimeUtc,
                        searchResultRow.Record.EventName,
                        searchResultRow.Record.DeviceName,
                        searchResultRow.Record.DeviceId,
                        searchResultRow.Record.EventTypeId,
                        searchResultRow.Record.PreAlarmTime == null ? "<null>" : searchResultRow.Record.PreAlarmTime.Value.ToString(CultureInfo.InvariantCulture),
                        searchResultRow.Record.PostAlarmTime == null ? "<null>" : searchResultRow.Record.PostAlarmTime.Value.ToString(CultureInfo.InvariantCulture),
                        searchResultRow.TrackId, 
                        searchResultRow.Record.AdditionalData != null ? searchResultRow.Record.AdditionalData.Length.ToString(CultureInfo.InvariantCulture) : "<null>");

                    if (searchResultRow.Record.AdditionalData != null)
                    {
                        foreach (AttributeInfo attrInfo in searchResultRow.Record.AdditionalData)
                        {
                            Logger.DebugFormat("\t\t\tAttribute Id '{0}' = '{1}'", attrInfo.AttributeId, attrInfo.AttributeValue);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                if (Ixdalin.Utilities.ExceptionHandler.IsCritical(ee))
                {
                    throw;
                }
                Logger.WarnFormat("Exception when logging search result: {0}", ee);
            }
        }

        /// <summary>
        /// Writes a summary per recording at info level. Recorder addresses and time intervals are
        /// written only at debug level.
        /// </summary>
        private void LogSearchParameter(RecordingSearchParameter searchParameter)
        {
            if (searchParameter == null)
            {
                return;
            }

            try
            {
                Logger.InfoFormat("Recording Search Parameter | session id '{0}' | Max Search Rows = {1} | RecordingInfos = {2}", SessionId, searchParameter.MaxSearchResultRowsPerCall, searchParameter.RecordingInfos != null ? searchParameter.RecordingInfos.Length.ToString(CultureInfo.InvariantCulture) : "<null>");

                if (searchParameter.RecordingInfos != null)
                {
                    foreach (RecordingInfo recordingInfo in searchParameter.RecordingInfos)
                    {
                        Logger.InfoFormat("\tCamera {0}.{1} with id '{2}' | recorder count = {3} | search interval count = {4}",
                            recordingInfo.CameraNetworkAddress,
                            recordingInfo.CameraNumber,
                            recordingInfo.Camera,
                            recordingInfo.RecorderConnectionUri != null ? recordingInfo.RecorderConnectionUri.Length.ToString(CultureInfo.InvariantCulture) : "<null>",
                            recordingInfo.TimeIntervalsUtc != null ? recordingInfo.TimeIntervalsUtc.Length.ToString(CultureInfo.InvariantCulture) : "<null>");

                        if (Logger.IsDebugEnabled)
                        {
                            if (recordingInfo.RecorderConnectionUri != null)
                            {
                                foreach (var connectionUri in recordingInfo.RecorderConnectionUri)
                                {
                                    string ip;
                                    // Only the IP taken from each connection URI is logged, not
                                    // the full URI. The out value is logged whether or not the
                                    // extraction succeeded.
                                    Ixdalin.Net.IpAddress.TryGetIpFromUrl(connectionUri, out ip);

                                    Logger.DebugFormat("\t\tRecorder ip {0}", ip);
                                }
                            }

                            if (recordingInfo.TimeIntervalsUtc != null)
                            {
                                foreach (SearchInterval timeInterval in recordingInfo.TimeIntervalsUtc)
                                {
                                    Logger.DebugFormat("\t\tTime interval: Start Time (UTC) = '{0}', End Time (UTC) = '{1}'", timeInterval.StartTimeUtc != null ? ((DateTime)timeInterval.StartTimeUtc).ToString(CultureInfo.InvariantCulture) : "<null>", timeInterval.EndTimeUtc != null ? ((DateTime)timeInterval.EndTimeUtc).ToString(CultureInfo.InvariantCulture) : "<null>");
                                }
                            }
                        }
                    }
                }

                // A null filter means no attribute conditions. The conditions that are present are
                // written as one AND chain, which is how the log presents them.
                if (searchParameter.AttributeFilter == null)
                {
                    Logger.DebugFormat("\tAttribute Conditions = 'ANY'");
                }
                else
                {
                    Logger.InfoFormat("\tAttribute Conditions count = {0}", searchParameter.AttributeFilter.Length);

                    foreach (AttributeCondition attrCond in searchParameter.AttributeFilter)
                    {
                        Logger.InfoFormat("\twhere Attribute Id '{0}' == '{1}' AND", attrCond.AttributeId, attrCond.AttributeValue);
                    }
                }
            }
            catch (Exception ee)
            {
                if (Ixdalin.Utilities.ExceptionHandler.IsCritical(ee))
                {
                    throw;
                }
                Logger.WarnFormat("Exception when logging recording search parameter: {0}", ee);
            }
        }

        /// <summary>
        /// WCF calls this when the session's instance is released. Cancelling stops the session's
        /// tasks instead of leaving them running. A false return (no search) is ignored, and
        /// non-critical exceptions are only logged so disposal completes.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Logger.InfoFormat("RecordingSearchService | recording search service is disposed | session id '{0}'", SessionId);

                vrmSearchController.CancelSearch();
            }
            catch (Exception e)
            {
                if (Ixdalin.Utilities.ExceptionHandler.IsCritical(e))
                {
                    throw;
                }
                Logger.WarnFormat("RecordingSearchService | exception in dispose: {0}", e);
            }
        }
    }
}
