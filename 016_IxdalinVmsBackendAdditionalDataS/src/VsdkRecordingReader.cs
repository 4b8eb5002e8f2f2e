extern alias VsdkNew;
extern alias SharedAdditionalData;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Ixdalin.Utilities;

using SharedAdditionalData::Ixdalin.Vms.Shared.AdditionalData.Support;
using SharedAdditionalData::Ixdalin.Vms.Shared.AdditionalData.Support.Reader;
using VsdkNew::Ixdalin.VideoSDK.Device;
using VsdkNew::Ixdalin.VideoSDK.MediaDatabase;
using VsdkNew::Ixdalin.VideoSDK.GCALib;
using log4net;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    /// <summary>
    /// Class that reads data from a recording.
    /// </summary>
    internal partial class VsdkRecordingReader : IAdditionalDataReader, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VsdkRecordingReader));

        /// <summary>
        /// The VSDK device connector creates the VSDK device proxy to the device.
        /// </summary>
        private DeviceConnector deviceConnector;

        /// <summary>
        /// The VSDK device connector proxy.
        /// </summary>
        private DeviceProxy deviceProxy;

        /// <summary>
        /// The VSDK search session
        /// </summary>
        private SearchSession searchSession;

        /// <summary>
        /// Lock object to get safe access to the tracks and deviceProxy.
        /// </summary>
        private readonly object syncVsdk = new object();

        /// <summary>
        /// The VSDK connection URI.
        /// </summary>
        private readonly string recorderConnectionUri;

        private readonly int cameraNumber;
        private readonly string cameraNetworkAddress;
        private DateTime startTimeInUtc;
        private DateTime endTimeInUtc;
        private readonly List<Track> tracks = new List<Track>();
        private object userParam;
        private readonly string recorderIpAddress;
        /// <summary>
        /// Earliest start time used for a search; a missing start, or one before this, is raised to
        /// it.
        /// </summary>
        private static readonly DateTime MinStartTimeInUtc = new DateTime(2000, 1, 1, 2, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Initializes a new instance of the <see cref="VsdkRecordingReader"/> class.
        /// </summary>
        /// <param name="recorderConnectionUri">The connection URI of the recorder.</param>
        /// <param name="cameraNumber">The camera number of the device to search.</param>
        /// <param name="cameraNetworkAddress">The camera network address of the device to search.</param>
        public VsdkRecordingReader(string recorderConnectionUri, int cameraNumber, string cameraNetworkAddress)
        {
            this.recorderConnectionUri = recorderConnectionUri;
            this.cameraNumber = cameraNumber;
            this.cameraNetworkAddress = cameraNetworkAddress;

            Ixdalin.Net.IpAddress.TryGetIpFromUrl(this.recorderConnectionUri, out this.recorderIpAddress);
        }

        /// <summary>
        /// Occurs when new data has been read from the recording.
        /// </summary>
        public event EventHandler<ReceivedDataEventArgs> ReceivedData;

        /// <summary>
        /// Occurs when the progress of reading the recording has changed.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Occurs when the reading of the recording has finished.
        /// </summary>
        public event EventHandler<FinishedReadEventArgs> FinishedRead;

        /// <summary>
        /// Starts an asynchronous attempt to read the additional data from the recording.
        /// </summary>
        /// <param name="startTimeUtc">The start time in utc time zone. Null if from beginning of the recording.</param>
        /// <param name="endTimeUtc">The end time in utc time zone. Null if till the end of the recording.</param>
        /// <param name="userData">
        /// Context-specific data supplied to the StartAsyncReadData method and returned as part of the ReceivedData event.
        /// This parameter is used to distinguish multiple event subscribers from each other.
        /// Can be null.</param>
        /// <remarks>
        /// This method starts an asynchronous operation to setup the reader communicating with the recording.
        /// When the operation is finished, the FinishedRead event will be triggered.
        /// In case of success, the data read from the recording is reported containing the records read from the recording.
        /// If independent additional data items need to be merged, the MergeRecords method can be used merging the records reported.
        /// </remarks>
        public bool StartAsyncReadData(DateTime? startTimeUtc, DateTime? endTimeUtc, object userData)
        {
            // The start always ends up concrete and at least MinStartTimeInUtc, so the search
            // never runs from an open lower bound.
            if (!startTimeUtc.HasValue || startTimeUtc.Value < MinStartTimeInUtc)
            {
                this.startTimeInUtc = MinStartTimeInUtc;
            }
            else
            { 
                this.startTimeInUtc = startTimeUtc.Value;
            }

            // A missing or future end is replaced, so the end is always concrete; e.g. a call at
            // 10:00 UTC with no end searches up to 10:00 UTC the next day.
            if (!endTimeUtc.HasValue || endTimeUtc.Value > DateTime.UtcNow)
            {
                this.endTimeInUtc = DateTime.UtcNow + TimeSpan.FromDays(1); // Add one day as a safeguard for possible time sync problems
            }
            else
            {
                this.endTimeInUtc = endTimeUtc.Value;
            }

            // Kept per call and passed with every ReceivedData event; a later call replaces it for
            // all events raised after that.
            this.userParam = userData;

            // Every call runs ConnectToRecorder, which assigns a new deviceConnector and
            // deviceProxy.
            if (this.ConnectToRecorder())
            {
                // Find all tracks only once
                lock (this.syncVsdk)
                {
                    // Tracks are empty on the first call and after CancelRead; only then is the
                    // track search started and its result returned, and the data search below is
                    // not started on this path. Later calls reuse the found tracks and start the
                    // data search directly.
                    if (this.tracks.Count == 0)
                    {
                        // Start track search
                        // This may take some time
                        return this.StartTrackSearch();
                    }
                }
                
                this.StartAdditionalDataSearch();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancels reading of additional data from the recording.
        /// </summary>
        public void CancelRead()
        {
            // Clearing the tracks means the next StartAsyncReadData runs the track search again.
            lock (this.syncVsdk)
            {
                // Cancel VSDK search session
                if (this.searchSession != null)
                {
                    this.searchSession.Stop();
                }

                this.tracks.Clear();
            }
        }

        /// <summary>
        /// Disposes the <see cref="VsdkRecordingReader"/>.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);

            // Errors from stopping or disconnecting are logged and not rethrown, so Dispose does
            // not throw from these calls.
            try
            {
                if (this.searchSession != null)
                {
                    // Stop any ongoing search
                    this.searchSession.Stop();
                }

                this.searchSession = null;

                if (this.deviceProxy != null)
                {
                    // Disconnect device proxy
                    this.deviceProxy.Disconnect();
                }

                this.deviceProxy = null;

                this.tracks.Clear();
            }
            catch (Exception ex)
            {
                Logger.WarnFormat("Exception on Dispose | recorder '{0}' | camera {1} [{2}] | exception: {3}",
                    this.recorderIpAddress ?? "<null>", this.cameraNetworkAddress ?? "<null>", this.cameraNumber, ex);
            }
        }

        /// <summary>
        /// Connects to recorder.
        /// </summary>
        /// <returns>True if success.</returns>
        private bool ConnectToRecorder()
        {
            // With no URI, no connector is created and StartAsyncReadData returns false.
            if (string.IsNullOrEmpty(this.recorderConnectionUri))
            {
                return false;
            }

            try
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Creating a VSDK connection to recorder with ip '{0}' for camera {1} [{2}]",
                        this.recorderIpAddress ?? "<null>", this.cameraNetworkAddress ?? "<null>", this.cameraNumber);
                }

                DeviceProxy previousProxy = this.deviceProxy;
                this.deviceProxy = null;
                if (previousProxy != null)
                {
                    previousProxy.Disconnect();
                }

                this.deviceConnector = new DeviceConnectorClass();
                this.deviceProxy = this.deviceConnector.Connect(this.recorderConnectionUri, string.Empty);

                // Only creConnected counts as success; any other state is logged and reported as
                // failure.
                if (this.deviceProxy.ConnectionState == ConnectResultEnum.creConnected)
                {
                    return true;
                }

                Logger.WarnFormat("Establishing a VSDK connection to recorder with ip '{0}' failed (connection state = '{1}')",
                    this.recorderIpAddress ?? "<null>", this.deviceProxy.ConnectionState);

                DeviceProxy failedProxy = this.deviceProxy;
                this.deviceProxy = null;
                failedProxy.Disconnect();
            }
            catch (Exception ex)
            {
                // Critical exceptions, as decided by IsCritical, are rethrown; all others are
                // logged and turned into a false result.
                if (ex.IsCritical())
                {
                    throw;
                }

                Logger.WarnFormat("VSDK connection to recorder with ip '{0}' could not be established! Exception: '{1}'", this.recorderIpAddress ?? "<null>", ex);
            }

            return false;
        }

        /// <summary>
        /// Invoked by VSDK if a part of a search result has been received.
        /// </summary>
        /// <param name="type">The type of search result.</param>
        /// <param name="pResult">In this case always <see cref="ISearchResult2"/></param>
        /// <param name="pSearchSession">The pSearchSession.</param>
        private void DataResultAvailable(SearchTypeEnum type, SearchResult pResult, SearchSession pSearchSession)
        {
            // Callback from VSDK; every exception is caught and logged so none propagates back
            // into the callback.
            try
            {
                ISearchResult2 searchResult2 = pResult as ISearchResult2;

                // Results from any session other than the current one are not reported.
                if (pSearchSession == this.searchSession && searchResult2 != null)
                {
                    // Results with zero size or no data carry nothing to parse and are skipped.
                    if (searchResult2.DataSize != 0 && searchResult2.Data != null)
                    {
                        // Only results on tracks accepted by TrackAvailable are reported.
                        Track track = this.tracks.Find(o => o.TrackID == pResult.TrackID);

                        if (track == null)
                        {
                            Logger.WarnFormat("Invalid search result: Got search result with unexpected trackId: '{0}'", pResult.TrackID);
                            return;
                        }

                        if (Logger.IsDebugEnabled)
                        { 
                            LogData(pResult, searchResult2);
                        }

                        // The data is parsed as JSON; if no item comes back, nothing is reported
                        // for this result.
                        AdditionalDataItem additionalDataItem = AdditionalDataItem.CreateFromJsonByteArray(searchResult2.Data);

                        if (additionalDataItem != null)
                        {
                            // SpecifyKind keeps the time value and only marks it as UTC, so
                            // subscribers do not treat it as Unspecified.
                            this.RaiseReceivedDataEvent(additionalDataItem, DateTime.SpecifyKind(pResult.StartTime.UTC, DateTimeKind.Utc), pResult.TrackID, this.userParam);
                        }
                    }
                }
                else
                {
                    Logger.ErrorFormat("Invalid search result interface (ISearchResult2 does not exist). Check VideoSDK version!");
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Exception when parsing available data | recorder '{0}' | camera {1} [{2}] | exception: {3}",
                    this.recorderIpAddress ?? "<null>", this.cameraNetworkAddress ?? "<null>", this.cameraNumber, ex);
            }
        }

        /// <summary>
        /// Invoked by VSDK if a track has been found.
        /// </summary>
        /// <param name="type">The type of search result.</param>
        /// <param name="pResult">The track found = SearchResult!</param>
        /// <param name="pSearchsession">The pSearchsession.</param>
        private void TrackAvailable(SearchTypeEnum type, Track pResult, SearchSession pSearchsession)
        {
            if (Logger.IsDebugEnabled)
            {
                var trackInfo = $"IsPrimaryTrack={VsdkUtility.IsPrimaryTrack(pResult.TrackID)}, IsSecondaryTrack={VsdkUtility.IsSecondaryTrack(pResult.TrackID)}";

                Logger.DebugFormat("Found track id '{0}', name = '{1}', URL = '{2}', camera number = {3}, track info: {4} | recorder '{5}' | camera {6} [{7}]",
                    pResult.TrackID, pResult.Name, pResult.SourceURL, pResult.SourceID, trackInfo, this.recorderIpAddress ?? "<null>", 
                    this.cameraNetworkAddress ?? "<null>", this.cameraNumber);
            }

            // Check the track source if it matches with the given camera ID.
            if (VsdkUtility.IsPrimaryTrack(pResult.TrackID) || VsdkUtility.IsSecondaryTrack(pResult.TrackID))
            { 
                if (pResult.SourceID == this.cameraNumber 
                    && !string.IsNullOrEmpty(this.cameraNetworkAddress) 
                    && pResult.SourceURL.Contains(this.cameraNetworkAddress)) 
                {
                    // The track list is also read and cleared under this lock by CancelRead and
                    // GetCameraInfo.
                    lock (this.syncVsdk)
                    {
                        this.tracks.Add(pResult);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the finished event.
        /// </summary>
        /// <param name="finishedWithErrors">Indicates if searching was finished with errors or successfully.</param>
        private void RaiseFinishedEvent(bool finishedWithErrors, object userData)
        {
            // The handler is copied first so an unsubscribe between the null check and the call
            // cannot cause a NullReferenceException.
            EventHandler<FinishedReadEventArgs> handler = this.FinishedRead;
            if (handler != null)
            {
                handler(this, new FinishedReadEventArgs(finishedWithErrors, userData));
            }
        }

        private void RaiseProgressEvent(double progress, object userData)
        {
            EventHandler<ProgressChangedEventArgs> handler = this.ProgressChanged;
            if (handler != null)
            {
                handler(this, new ProgressChangedEventArgs(progress, userData));
            }
        }

        private void RaiseReceivedDataEvent(AdditionalDataItem additionalDataItem, DateTime recordingTimeUtc, int trackId, object userData)
        {
            EventHandler<ReceivedDataEventArgs> handler = this.ReceivedData;
            if (handler != null)
            {
                // Each event carries exactly one item.
                handler(this, new ReceivedDataEventArgs(new[] { additionalDataItem }, recordingTimeUtc, trackId, userData));
            }
        }

        /// <summary>
        /// Logs the data.
        /// </summary>
        /// <param name="pResult">The p result.</param>
        /// <param name="searchResult2">The search result.</param>
        [ExcludeFromCodeCoverage]
        private void LogData(SearchResult pResult, ISearchResult2 searchResult2)
        {
            try
            {
                var text = string.Empty;
                // Local time is used only for the log text.
                var time = pResult.StartTime.UTC.ToLocalTime();
                text = ByteArrayToString(searchResult2.Data);

                Logger.DebugFormat("Found data '{0}' at '{1}' | track id {2}, {3} |size = {4} bytes | AD = '{5}' | recorder '{6}' | camera {7} [{8}]",
                    pResult.Text, time, pResult.TrackID, GetCameraInfo(pResult.TrackID),
                    searchResult2.DataSize, string.IsNullOrEmpty(text) ? "<Empty>" : text, this.recorderIpAddress ?? "<null>", this.cameraNetworkAddress ?? "<null>",
                                               this.cameraNumber);
            }
            catch (Exception ex)
            {
                // Failures while logging are logged themselves; only critical exceptions are
                // rethrown, so debug logging does not stop processing of the result.
                Logger.Error("Caught exception!", ex);
                if (ex.IsCritical())
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the camera info for a given track id.
        /// </summary>
        /// <param name="trackId">The track id.</param>
        /// <returns>The camera name and URL for a given track id.</returns>
        private object GetCameraInfo(int trackId)
        {
            lock (this.syncVsdk)
            {
                Track track = this.tracks.Find(o => o.TrackID == trackId);
                // An unknown track id gives an empty string, so the log line still formats.
                if (track == null)
                {
                    return string.Empty;
                }

                return string.Format("camera {0} of '{1}'", track.SourceID, track.SourceURL);
            }
        }

        /// <summary>
        /// Bytes the array to string.
        /// </summary>
        /// <param name="arr">The arr.</param>
        /// <returns>The byte array to string.</returns>
        private static String ByteArrayToString(byte[] arr)
        {
            // Decodes for logging only; this encoding replaces invalid byte sequences instead of
            // throwing.
            UTF8Encoding enc = new UTF8Encoding();
            return enc.GetString(arr);
        }
    }
}
