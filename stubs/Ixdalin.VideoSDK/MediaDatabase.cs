// Stand-in for the video SDK's Ixdalin.VideoSDK.MediaDatabase namespace: searches in a recorder's media database.
// A stand-in recorder (StandInMediaDatabase) answers from the tracks, search results and timeline rows recorded
// into it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ixdalin.VideoSDK.GCALib;

namespace Ixdalin.VideoSDK.MediaDatabase
{
    public enum SearchTypeEnum
    {
        TRACKS = 0,
        EVENTS,
        TIMELINE,
        DATA,
    }

    public enum EventTypeEnum
    {
        MOTION = 0,
        DIGITAL_INPUT,
        INTELLIGENCE,
        CPC,
        EXTERN,
        EXTERNAL,
        UNDER_TEMP,
        OVER_TEMP,
        PERIPHERY,
        SYSTEM,
        RELAIS,
        VDP_DETECT_OVERLOAD_TIMELINE,
    }

    public class Track
    {
        public int TrackID { get; set; }
        public string Name { get; set; }
        public string SourceURL { get; set; }
        public int SourceID { get; set; }
    }

    public class SearchResult : ISearchResult2
    {
        public int TrackID { get; set; }
        public string Text { get; set; }
        public Time64 StartTime { get; set; }
        public EventTypeEnum EventType { get; set; }
        public byte[] Data { get; set; }
        public int DataSize { get { return Data == null ? 0 : Data.Length; } }
    }

    public class TimelineRowInfo
    {
        public TimelineRowInfo(int trackId, EventTypeEnum eventType)
        {
            TrackID = trackId;
            EventType = eventType;
        }

        public int TrackID { get; }
        public EventTypeEnum EventType { get; }
    }

    /// <summary>A timeline: one row per (track, event type), ColCount cells, a set bit where the row has an entry.</summary>
    public class Timeline : ITimeline2
    {
        private readonly List<TimelineRowInfo> rows;
        private readonly byte[] data;

        public Timeline(IList<TimelineRowInfo> rows, int colCount, byte[] data)
        {
            this.rows = rows.ToList();
            ColCount = colCount;
            this.data = data;
        }

        public int ColCount { get; }
        public int RowCount { get { return rows.Count; } }

        public void GetRawData(int buffer, int size)
        {
            Marshal.Copy(data, 0, new IntPtr(buffer), Math.Min(size, data.Length));
        }

        public byte[] GetRawData2() { return (byte[])data.Clone(); }

        /// <summary>Rows are numbered from 1; past the last row there is none.</summary>
        public TimelineRowInfo get_TimelineInfo(int row)
        {
            return row >= 1 && row <= rows.Count ? rows[row - 1] : null;
        }
    }

    /// <summary>What a stand-in recorder holds.</summary>
    public class StandInMediaDatabase : IMediaDatabase
    {
        public IList<Track> Tracks { get; } = new List<Track>();
        public IList<SearchResult> Results { get; } = new List<SearchResult>();

        /// <summary>Builds the timeline of the given tracks between two times in colCount equal cells.</summary>
        public Timeline GetTimeline(IList<int> trackIds, DateTime fromUtc, DateTime toUtc, int colCount)
        {
            var rows = new List<TimelineRowInfo>();
            foreach (int trackId in trackIds)
                foreach (var type in Results.Where(r => r.TrackID == trackId).Select(r => r.EventType).Distinct().OrderBy(t => t))
                    rows.Add(new TimelineRowInfo(trackId, type));
            int bytesPerCell = rows.Count / 8 + (rows.Count % 8 > 0 ? 1 : 0);
            var data = new byte[bytesPerCell * colCount];
            double cellTicks = colCount == 0 ? 0 : (toUtc - fromUtc).Ticks / (double)colCount;
            for (int row = 0; row < rows.Count; row++)
            {
                foreach (var result in Results.Where(r => r.TrackID == rows[row].TrackID && r.EventType == rows[row].EventType))
                {
                    long offset = (result.StartTime.UTC - fromUtc).Ticks;
                    if (offset < 0 || cellTicks <= 0) continue;
                    int col = (int)(offset / cellTicks);
                    if (col >= colCount) continue;
                    data[col * bytesPerCell + row / 8] |= (byte)(1 << (row % 8));
                }
            }
            return new Timeline(rows, colCount, data);
        }
    }

    public delegate void _ISearchSessionEvents_ProgressEventHandler(int progress, SearchSession pSearchSession);
    public delegate void _ISearchSessionEvents_ResultAvailableEventHandler(SearchTypeEnum type, SearchResult pResult, SearchSession pSearchSession);
    public delegate void _ISearchSessionEvents_TrackAvailableEventHandler(SearchTypeEnum type, Track pResult, SearchSession pSearchSession);
    public delegate void _ISearchSessionEvents_TimelineAvailableEventHandler(SearchTypeEnum type, ITimeline pResult, SearchSession pSearchSession);

    /// <summary>A search over a stand-in recorder: Start* report what matches, then progress 100.</summary>
    public class SearchSession
    {
        private readonly StandInMediaDatabase database;
        private volatile bool stopped;

        public SearchSession(IMediaDatabase database)
        {
            this.database = database as StandInMediaDatabase ?? new StandInMediaDatabase();
        }

        public event _ISearchSessionEvents_ProgressEventHandler Progress;
        public event _ISearchSessionEvents_ResultAvailableEventHandler ResultAvailable;
        public event _ISearchSessionEvents_ResultAvailableEventHandler DataResultAvailable;
        public event _ISearchSessionEvents_TrackAvailableEventHandler TrackAvailable;
        public event _ISearchSessionEvents_TimelineAvailableEventHandler TimelineAvailable;

        public void StartTrackSearch()
        {
            stopped = false;
            foreach (var track in database.Tracks.ToList())
            {
                if (stopped) return;
                TrackAvailable?.Invoke(SearchTypeEnum.TRACKS, track, this);
            }
            Progress?.Invoke(100, this);
        }

        public void StartEventSearch(int trackId, IEnumerable<EventTypeEnum> eventTypes, DateTime fromUtc, DateTime toUtc, int maxHits)
        {
            stopped = false;
            var types = new HashSet<EventTypeEnum>(eventTypes);
            int hits = 0;
            foreach (var result in database.Results.Where(r => r.TrackID == trackId && types.Contains(r.EventType)
                && r.StartTime.UTC >= fromUtc && r.StartTime.UTC <= toUtc).OrderBy(r => r.StartTime.UTC).ToList())
            {
                if (stopped || (maxHits > 0 && hits++ >= maxHits)) break;
                ResultAvailable?.Invoke(SearchTypeEnum.EVENTS, result, this);
            }
            Progress?.Invoke(100, this);
        }

        public void StartDataSearch(IEnumerable<int> trackIds, DateTime fromUtc, DateTime toUtc)
        {
            stopped = false;
            var tracks = new HashSet<int>(trackIds);
            foreach (var result in database.Results.Where(r => tracks.Contains(r.TrackID) && r.Data != null
                && r.StartTime.UTC >= fromUtc && r.StartTime.UTC <= toUtc).OrderBy(r => r.StartTime.UTC).ToList())
            {
                if (stopped) break;
                DataResultAvailable?.Invoke(SearchTypeEnum.DATA, result, this);
            }
            Progress?.Invoke(100, this);
        }

        public void StartTimelineSearch(IList<int> trackIds, DateTime fromUtc, DateTime toUtc, int colCount)
        {
            stopped = false;
            TimelineAvailable?.Invoke(SearchTypeEnum.TIMELINE, database.GetTimeline(trackIds, fromUtc, toUtc, colCount), this);
            Progress?.Invoke(100, this);
        }

        public void Stop()
        {
            stopped = true;
        }
    }
}
