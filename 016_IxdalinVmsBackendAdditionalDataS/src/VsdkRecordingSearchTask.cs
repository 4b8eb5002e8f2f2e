/*
 * Searches one camera's recorded additional data across its recorded time intervals, reading one
 * interval at a time. The constructor mounts an archive reader, merges the intervals, sets the
 * attribute filters and subscribes to the reader's events, and OnStartTask then starts the first
 * read. Each FinishedRead event advances a shared counter, reports progress and starts the next
 * interval, or signals finish when none remain. Received items that pass
 * IsUniqueAndMatchesFilterCriterias become result rows added to the search job. Cancelling stops
 * the reader and empties the interval queue, so the chain of reads ends.
 */
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using Ixdalin.Vms.Shared.AdditionalData.Support;
using Ixdalin.Vms.Shared.AdditionalData.Support.AttributeConditions;
using Ixdalin.Vms.Shared.AdditionalData.Support.Reader;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter
{
    internal class VsdkRecordingSearchTask : RecordingSearchTaskBase
    {
        private readonly RecordingInfo recordingInfo;
        private readonly IAdditionalDataReader archiveDataReader;
        /// <summary>
        /// Receives this task's camera whenever an interval read finishes with errors; each write
        /// happens under a lock on the set itself.
        /// </summary>
        private readonly HashSet<Guid> failedCameras = new HashSet<Guid>();

        /// <summary>
        /// Search intervals must be searched sequentially to avoid iterating through them multiple times (resulting in duplicates).
        /// The intervals are sorted by time so clip results are sorted by time as well.
        /// </summary>
        private readonly List<TimeInterval> searchIntervals;

        /// <summary>
        /// Guards searchIntervals, which GetNextSearchInterval takes from and OnCanceled clears.
        /// </summary>
        private readonly object syncSearchIntervals = new object();

        /// <summary>
        /// Since multiple searches are being performed, the progress of each search must be counted relative to the total progress.
        /// </summary>
        private readonly double totalProgressContributionPerSearchInterval;

        /// <summary>
        /// Counts finished interval reads, and so is also the index of the interval currently being
        /// read; that index is passed to the reader as its user parameter and compared again in
        /// OnReadProgressChanged.
        /// </summary>
        private int finishedIntervalSearches;

        /// <summary>
        /// Passed to the base constructor; it matches the single mounted reader that serves the
        /// intervals one after another.
        /// </summary>
        private const int Concurrency = 1;

        public VsdkRecordingSearchTask(SearchJob<RecordingSearchParameter> searchJob, 
            RecordingInfo recordingInfo, ArchiveDataReaderFactory archiveDataReaderFactory, string recordingConnectionUri)
            : base(searchJob.CancellationToken, Concurrency)
        {
            SearchJob = searchJob;
            this.recordingInfo = recordingInfo;

            // Open a connection to the archive and reader but do not start reading yet.
            // The search intervals will be read sequentially, since we allow only one search at a time, so only one archive will be connected.
            archiveDataReader = archiveDataReaderFactory.MountArchive(recordingConnectionUri, recordingInfo.CameraNumber, recordingInfo.CameraNetworkAddress);

            // Yields an empty list when the recording has no intervals.
            searchIntervals = CreateOptimizedSearchIntervals(recordingInfo.TimeIntervalsUtc);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Created {0} search intervals for camera '{1}'!", searchIntervals.Count, this.recordingInfo.Camera);
            }

            // With four intervals each one contributes 0.25; with no intervals the division yields
            // infinity instead of throwing, and OnStartTask then finds nothing to read.
            totalProgressContributionPerSearchInterval = 1.0 / searchIntervals.Count;

            // Criteria are set only when a filter is given; each filter entry is copied into an
            // AttributeCriteria.
            if (SearchJob.SearchParameter.AttributeFilter != null)
                base.SetFilterCriterias(SearchJob.SearchParameter.AttributeFilter.Select(item =>
                    new AttributeCriteria
                    {
                        AttributeId = item.AttributeId,
                        AttributeValue = item.AttributeValue
                    }).ToList());

            // Handlers are attached here, but no reading starts until OnStartTask.
            RegisterReaderCallbacks();
        }

        public SearchJob<RecordingSearchParameter> SearchJob { get; private set; }

        /// <summary>
        /// Gets the camera being searched.
        /// </summary>
        public Guid CameraId => recordingInfo.Camera;

        /// <summary>
        /// Starts the first interval with the finished count (zero here) as user parameter; returns
        /// false when no interval exists or the reader refuses, flagging errors only in the latter
        /// case.
        /// </summary>
        protected override bool OnStartTask()
        {
            TimeInterval searchInterval;
            if (GetNextSearchInterval(out searchInterval))
            {
                if (archiveDataReader.StartAsyncReadData(searchInterval.StartTimeUtc, searchInterval.EndTimeUtc, finishedIntervalSearches))
                {
                    return true;
                }

                EncounteredErrors = true;
            }

            return false;
        }

        private void OnReadFinished(object sender, FinishedReadEventArgs e)
        {
            if (e.FinishedWithErrors)
            {
                EncounteredErrors = true;
                lock (failedCameras)
                {
                    failedCameras.Add(recordingInfo.Camera);
                }
            }

            // The incremented count is the index handed to the next read; for example, after the
            // first of four intervals finishes, the count is 1 and the reported progress is 0.25.
            Interlocked.Increment(ref finishedIntervalSearches);

            var progress = finishedIntervalSearches * totalProgressContributionPerSearchInterval;

            UpdateProgress(progress);

            TimeInterval searchInterval;
            if (GetNextSearchInterval(out searchInterval))
            {
                // A refused follow-up read ends the task through SignalError instead of
                // SignalFinished.
                if (!archiveDataReader.StartAsyncReadData(searchInterval.StartTimeUtc, searchInterval.EndTimeUtc, finishedIntervalSearches))
                {
                    EncounteredErrors = true;
                    SignalError();
                }
            }
            else
            {
                SignalFinished();
            }
        }

        private void OnReadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress events double as the cancellation check, stopping the reader before any
            // further reporting.
            if (IsCanceled())
            {
                Logger.InfoFormat("Task has been cancelled. Need to call CancelRead on archive reader.");
                archiveDataReader.CancelRead();
                return;
            }

            // UserParam holds the finishedIntervalSearches value passed when this read was
            // started.
            var searchIntervalIndex = (int)e.UserParam;

            // Ignore progress of intervals, which have already finished.
            if (searchIntervalIndex != Interlocked.CompareExchange(ref finishedIntervalSearches, 0, 0))
            {
                return;
            }

            // Scales the interval's own progress into its slice of the total; with four intervals,
            // index 2 and e.Progress 0.5, this gives 0.125 + 0.5 = 0.625.
            double cumulativeProgress = (e.Progress * totalProgressContributionPerSearchInterval) + (searchIntervalIndex * totalProgressContributionPerSearchInterval);

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Task total progress = {0} (search progress = {1}, contributes (per search interval) = {2}, finished interval searches = {3})", cumulativeProgress.ToString("0.000"), e.Progress, totalProgressContributionPerSearchInterval, searchIntervalIndex);
            }

            UpdateProgress(cumulativeProgress);
        }

        private void OnReadReceivedData(object sender, ReceivedDataEventArgs e)
        {
            // Null or empty batches produce no results.
            if (e.AdditionalData == null || !e.AdditionalData.Any())
            {
                return; // Nothing to do.
            }

            foreach (var additionalDataItem in e.AdditionalData)
            {
                if (IsUniqueAndMatchesFilterCriterias(additionalDataItem))
                {
                    // RecordingId is narrowed to int and used as the track id.
                    UpdateSearchResults(additionalDataItem, e.RecordingTimeUtc, (int)e.RecordingId);
                }
            }
        }

        /// <summary>
        /// Track ids for which IsPrimaryTrack is true take PreAlarmTime and PostAlarmTime and are
        /// labelled Primary; any other id, including 0x20001 or -1, takes the "2" fields and is
        /// labelled Secondary.
        /// </summary>
        private void UpdateSearchResults(AdditionalDataItem additionalDataItem, DateTime recordingTimeUtc, int trackId)
        {
            var record = new AdditionalDataRecord
            {
                RecordingTimeUtc = recordingTimeUtc,
                EventId = additionalDataItem._EventId,
                EventTypeId = additionalDataItem._EventTypeId,
                EventName = additionalDataItem.EventName,
                DeviceId = additionalDataItem._DeviceId,
                DeviceName = additionalDataItem.DeviceName,
                PreAlarmTime = VsdkUtility.IsPrimaryTrack(trackId) ? additionalDataItem.PreAlarmTime : additionalDataItem.PreAlarmTime2,
                PostAlarmTime = VsdkUtility.IsPrimaryTrack(trackId) ? additionalDataItem.PostAlarmTime : additionalDataItem.PostAlarmTime2,
            };

            // When Fields is null, AdditionalData stays unset on the record.
            if (additionalDataItem.Fields != null)
            {
                record.AdditionalData = additionalDataItem.Fields.Select(item => new AttributeInfo
                {
                    AttributeId = item.Key,
                    AttributeValue = item.Value
                }).ToArray();
            }

            var searchResultRow = new SearchResultRow
            {
                Camera = recordingInfo.Camera,
                RecorderEnum = VsdkUtility.IsPrimaryTrack(trackId) ? Recorder.Primary.ToString() : Recorder.Secondary.ToString(),
                TrackId = trackId,
                Record = record
            };

            // Each matching item is added as its own single-row batch.
            SearchJob.AddSearchResults(new[] { searchResultRow });
        }

        /// <summary>
        /// Clearing the queue means a FinishedRead arriving after the cancel finds no next interval
        /// and calls SignalFinished.
        /// </summary>
        protected override void OnCanceled()
        {
            archiveDataReader.CancelRead();
            lock (syncSearchIntervals)
            {
                searchIntervals.Clear();
            }
        }

        /// <summary>
        /// Handlers are detached before the reader is disposed, so the reader no longer holds
        /// references to this task's methods.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnregisterReaderCallbacks();
            archiveDataReader.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Search intervals must be searched sequentially to avoid iterating multiple times through them (resulting in duplicates) and the search intervals are sorted by time so the clip results are sorted by time as well.
        /// </summary>
        private bool GetNextSearchInterval(out TimeInterval searchInterval)
        {
            // Left null whenever false is returned.
            searchInterval = null;

            lock (syncSearchIntervals)
            {
                if (searchIntervals == null ||
                    searchIntervals.Count == 0)
                {
                    return false;
                }

                searchInterval = searchIntervals[0];
                // Removing the head under the lock hands out each interval exactly once, in list
                // order.
                searchIntervals.RemoveAt(0);
            }

            return true;
        }

        /// <summary>
        /// Null input gives an empty list; otherwise the intervals are copied into TimeInterval
        /// objects and merged by OptimizeTimeIntervals.
        /// </summary>
        private static List<TimeInterval> CreateOptimizedSearchIntervals(IEnumerable<SearchInterval> searchIntervals)
        {
            if (searchIntervals == null)
            {
                return new List<TimeInterval>();
            }

            // The VSDK might return duplicate data as all intervals are inclusive, so we need to optimize them.
            return SearchIntervalUtility.OptimizeTimeIntervals(searchIntervals.Select(item => new TimeInterval
            {
                StartTimeUtc = item.StartTimeUtc,
                EndTimeUtc = item.EndTimeUtc
            }).ToList());
        }

        private void RegisterReaderCallbacks()
        {
            archiveDataReader.ReceivedData += OnReadReceivedData;
            archiveDataReader.ProgressChanged += OnReadProgressChanged;
            archiveDataReader.FinishedRead += OnReadFinished;
        }

        private void UnregisterReaderCallbacks()
        {
            archiveDataReader.ReceivedData -= OnReadReceivedData;
            archiveDataReader.ProgressChanged -= OnReadProgressChanged;
            archiveDataReader.FinishedRead -= OnReadFinished;
        }
    }
}
