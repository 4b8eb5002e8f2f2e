/*
 * Builds per-track timelines from a media-database timeline search. RegisterTrack and
 * UnregisterTrack maintain a sorted list of tracks. GetTimeline reuses the current search when the
 * time range, item count and track list all match; otherwise it calls StartSearch through the SDK
 * thread execution context. It then waits up to one second on syncEvent, which the
 * timeline-available callback sets after storing the raw bit data and the track and event type of
 * each row. GetCurrentTimeline then unpacks the bits of the requested track's rows into one flag
 * word per item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using interop.dbserver;
using Ixdalin.VideoSDK.MediaDatabase;

namespace Ixdalin.Vms.VsdkToDibosAdapter.Imp.Search
{
    internal partial class TimelineSearch : IDisposable
    {
        #region Fields

        /// <summary>
        /// Set by SearchSessionTimelineAvailable once timeline data has been stored. GetTimeline
        /// waits on it.
        /// </summary>
        private readonly ManualResetEvent syncEvent = new ManualResetEvent(false);
        private readonly ArchiveData archiveData;
        /// <summary>
        /// Serializes entire GetTimeline calls, including the wait. Shorter sections that touch
        /// state shared with the callback and with track registration lock the instance instead.
        /// </summary>
        private readonly object timelineAccessSyncObject = new object();
        private Ixdalin.VideoSDK.MediaDatabase.SearchSession searchSession;
        private ulong timeCursorFrom;
        private ulong timeCursorTo;
        private ushort itemCount;
        private byte[] vsdkTimelineData;
        private readonly List<int> tracks = new List<int>();
        private readonly List<int> tracksInSearch = new List<int>();
        /// <summary>
        /// Holds one entry per timeline row. The position of an entry in this list is the position
        /// of its bit within each item's bytes in vsdkTimelineData.
        /// </summary>
        private readonly List<KeyValuePair<int, EventTypeEnum>> rowsInfo = new List<KeyValuePair<int, EventTypeEnum>>();
        private bool isDisposed;

        #endregion

        #region Constructor

        public TimelineSearch(ArchiveData archiveData)
        {
            this.archiveData = archiveData;
        }

        #endregion

        #region ITimelineSearch Members

        public void RegisterTrack(int trackId)
        {
            lock (this)
            {
                // Sorting after every add lets IsTrackListTheSame compare the two lists position
                // by position. Duplicate ids are kept, and List.Remove drops only the first
                // occurrence.
                tracks.Add(trackId);
                tracks.Sort();
            }
        }


        public void UnregisterTrack(int trackId)
        {
            lock (this)
            {
                tracks.Remove(trackId);
            }
        }


        public object GetTimeline(int trackId, ulong timeCursorFromParam, ulong timeCursorToParam, int granularity,
            ushort itemCountParam)
        {
            lock (timelineAccessSyncObject)
            {
                bool isSameSearch;

                // The comparison runs under the instance lock so it sees a consistent state that
                // the callback or track registration cannot change midway.
                lock (this)
                {
                    isSameSearch = IsSameTimelineSearchAlreadyStarted(timeCursorFromParam, timeCursorToParam, itemCountParam) &&
                                   IsTrackListTheSame();
                }

                if (!isSameSearch)
                {
                    archiveData.Logger.TimelineSearch(true, trackId, timeCursorFromParam, timeCursorToParam,
                        itemCountParam);

                    archiveData.VideoSdkThreadExecutionContext.Invoke(() =>
                    {
                        StartSearch(timeCursorFromParam, timeCursorToParam, granularity, itemCountParam);
                    });
                }

                // The wait happens outside the instance lock because the callback must take that
                // lock before it sets syncEvent. Holding the lock here would block the callback
                // for the whole second. On timeout the method returns null.
                return syncEvent.WaitOne(1000, false)
                    ? GetCurrentTimeline(trackId, timeCursorFromParam, timeCursorToParam, itemCountParam)
                    : null;
            }
        }

        #endregion

        #region Event Handling

        private bool IsTrackListTheSame()
        {
            // The comparison is order-sensitive, so it depends on tracks being kept sorted and
            // tracksInSearch using the same order.
            if (tracks.Count != tracksInSearch.Count)
            {
                return false;
            }

            for (int i = 0; i < tracks.Count; ++i)
            {
                if (tracks[i] != tracksInSearch[i])
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsSameTimelineSearchAlreadyStarted(ulong timeCursorFromParam, ulong timeCursorToParam,
            ushort itemCountParam)
        {
            // A null searchSession means no search has started, so no request counts as already
            // running.
            return searchSession != null && timeCursorFrom == timeCursorFromParam && timeCursorTo == timeCursorToParam &&
                   itemCount == itemCountParam;
        }

        private object GetCurrentTimeline(int trackId, ulong timeCursorFromParam, ulong timeCursorToParam,
            ushort itemCountParam)
        {
            lock (this)
            {
                // The check is repeated under the lock because the search parameters or data may
                // have changed since GetTimeline made its decision. A null vsdkTimelineData means
                // no timeline has arrived yet.
                if (IsSameTimelineSearchAlreadyStarted(timeCursorFromParam, timeCursorToParam, itemCountParam) &&
                    vsdkTimelineData != null)
                {
                    bool trackIdIsRegistered = false;

                    foreach (KeyValuePair<int, EventTypeEnum> rowInfo in rowsInfo)
                    {
                        if (rowInfo.Key == trackId)
                        {
                            trackIdIsRegistered = true;
                            break;
                        }
                    }

                    // The check also guarantees that rowsInfo is not empty, so bytesPerRow below
                    // is never zero.
                    if (!trackIdIsRegistered)
                    {
                        return null;
                    }

                    // Rounds the row count up to whole bytes. For example, 10 rows give 10/8 + 1 =
                    // 2 bytes per item, and 200 data bytes then give 100 items.
                    int bytesPerRow = rowsInfo.Count / 8 + (rowsInfo.Count % 8 > 0 ? 1 : 0);
                    int rowCount = vsdkTimelineData.Length / bytesPerRow;
                    List<int> timelineData = new List<int>(rowCount);

                    for (int i = 0; i < rowCount; ++i)
                    {
                        timelineData.Add(0);
                    }

                    for (int row = 0; row < rowsInfo.Count; ++row)
                    {
                        KeyValuePair<int, EventTypeEnum> rowInfo = rowsInfo[row];

                        if (rowInfo.Key == trackId)
                        {
                            // Event types that Translate does not map become 0, so such rows add
                            // no flags.
                            enumTimeline timelineRowType = Translate(rowInfo.Value);
                            int byteIndex = row / 8;
                            // For row 9, byteIndex is 1 and bitIndex is 1, so the mask tested for
                            // each item is 2 in the item's second byte.
                            int bitIndex = row % 8;

                            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                            {
                                if ((vsdkTimelineData[rowIndex * bytesPerRow + byteIndex] & (1 << bitIndex)) > 0)
                                {
                                    // When several rows belong to the same track, their flags are
                                    // ORed into the same item. For example, a motion row and a
                                    // digital-input row can both mark one item.
                                    timelineData[rowIndex] = timelineData[rowIndex] | (int)timelineRowType;
                                }
                            }
                        }
                    }

                    return timelineData.ToArray();
                }
            }

            return null;
        }

        private void SearchSessionTimelineAvailable(SearchTypeEnum type, Ixdalin.VideoSDK.GCALib.ITimeline pResult,
            Ixdalin.VideoSDK.MediaDatabase.SearchSession pSearchSession)
        {
            lock (this)
            {
                // Rows from an earlier result are cleared before this result's rows are added.
                rowsInfo.Clear();

                // ITimeline2 returns its raw bytes directly; a plain ITimeline must copy them
                // through unmanaged memory.
                Ixdalin.VideoSDK.GCALib.ITimeline2 pResult2 = pResult as Ixdalin.VideoSDK.GCALib.ITimeline2;

                if (pResult2 != null)
                {
                    vsdkTimelineData = pResult2.GetRawData2();
                    GetRowsInfo2(pResult2);
                }
                else
                {
                    int colCount = pResult.ColCount;
                    int rowCount = pResult.RowCount;
                    // Computes one bit per row, rounded up to whole bytes, for each column. For
                    // example, 10 rows and 50 columns need 2 × 50 = 100 bytes.
                    int requiredSize = (rowCount / 8 + (rowCount % 8 > 0 ? 1 : 0)) * colCount;

                    // An empty timeline returns before syncEvent.Set. It leaves rowsInfo empty, so
                    // GetCurrentTimeline yields null for every track.
                    if (requiredSize == 0)
                    {
                        return;
                    }

                    IntPtr buffer = Marshal.AllocHGlobal(requiredSize);
                    try
                    {
                        pResult.GetRawData(buffer.ToInt32(), requiredSize);

                        vsdkTimelineData = new byte[requiredSize];
                        Marshal.Copy(buffer, vsdkTimelineData, 0, requiredSize);
                    }
                    finally
                    {
                        // The unmanaged buffer is freed even if GetRawData or the copy throws.
                        Marshal.FreeHGlobal(buffer);
                    }

                    GetRowsInfo(pResult);
                }
            }

            // The event is set only after the data and rows are stored, so a released waiter reads
            // a complete result.
            syncEvent.Set();
        }

        private void GetRowsInfo(Ixdalin.VideoSDK.GCALib.ITimeline pResult)
        {
            // Row indexes are 1-based. Row 1 becomes rowsInfo[0], which is bit 0 of each item.
            for (int rowIndex = 1; rowIndex <= pResult.RowCount; ++rowIndex)
            {
                if (!AddRowInfo(pResult.get_TimelineInfo(rowIndex)))
                {
                    // Stops at the first row without info, so later rows are not added to
                    // rowsInfo.
                    break;
                }
            }
        }

        private void GetRowsInfo2(Ixdalin.VideoSDK.GCALib.ITimeline2 pResult)
        {
            for (int rowIndex = 1; rowIndex <= pResult.RowCount; ++rowIndex)
            {
                if (!AddRowInfo(pResult.get_TimelineInfo(rowIndex)))
                {
                    break;
                }
            }
        }

        private bool AddRowInfo(TimelineRowInfo pRowInfo)
        {
            if (pRowInfo == null)
            {
                return false;
            }

            // Logs each row together with the cursor range and item count held in the fields.
            archiveData.Logger.TimelineSearch(false, pRowInfo.TrackID, timeCursorFrom, timeCursorTo, itemCount);

            rowsInfo.Add(new KeyValuePair<int, EventTypeEnum>(pRowInfo.TrackID, pRowInfo.EventType));

            return true;
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Maps several event types onto shared timeline flags, for example DIGITAL_INPUT,
        /// INTELLIGENCE and CPC all onto TIMELINE_TYPE_DI. Any unlisted type returns 0.
        /// </summary>
        private static enumTimeline Translate(EventTypeEnum value)
        {
            switch (value)
            {
                case EventTypeEnum.MOTION:
                    return enumTimeline.TIMELINE_TYPE_MOTION;

                case EventTypeEnum.DIGITAL_INPUT:
                case EventTypeEnum.INTELLIGENCE:
                case EventTypeEnum.CPC:
                    return enumTimeline.TIMELINE_TYPE_DI;

                case EventTypeEnum.EXTERN:
                case EventTypeEnum.EXTERNAL:
                    return enumTimeline.TIMELINE_TYPE_CPC_EXTERN_TIMELINE;

                case EventTypeEnum.UNDER_TEMP:
                    return enumTimeline.TIMELINE_TYPE_CPC_UNDERTEMP_TIMELINE;

                case EventTypeEnum.OVER_TEMP:
                    return enumTimeline.TIMELINE_TYPE_CPC_OVERTEMP_TIMELINE;

                case EventTypeEnum.PERIPHERY:
                case EventTypeEnum.SYSTEM:
                    return enumTimeline.TIMELINE_TYPE_SYSTEM_EVENTS_TIMELINE;

                case EventTypeEnum.RELAIS:
                    return enumTimeline.TIMELINE_TYPE_RELAIS;

                case EventTypeEnum.VDP_DETECT_OVERLOAD_TIMELINE:
                    return enumTimeline.TIMELINE_TYPE_VDP_DETECT_OVERLOAD_TIMELINE;

                default:
                    return 0;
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
                        // StopSearch runs before syncEvent is closed, and both run only on an
                        // explicit Dispose.
                        StopSearch();
                        syncEvent.Close();
                    }
                }
                finally
                {
                    // The finally block marks the object disposed even when StopSearch or Close
                    // throws, so a later Dispose does nothing.
                    isDisposed = true;
                }
            }
        }

        #endregion
    }
}
