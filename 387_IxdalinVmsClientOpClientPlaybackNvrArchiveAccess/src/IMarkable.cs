namespace Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
    using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

    /// <summary>The marks (search hits, additional data) the timeline shows on the playback panes' archives.</summary>
    public interface IMarkable
    {
        void RemoveAllMarks();

        void RemoveAllAdditionalDataMarks();

        /// <summary>Marks the spans (start, end) on the timeline archive of the content.</summary>
        void AddVcaMarks(IEnumerable<KeyValuePair<DateTime, DateTime>> spans, IVideoCameoContent content);
    }

    /// <summary>Sets the marks on the archives of the timeline service.</summary>
    public class TimelineMarkable : IMarkable
    {
        private readonly ITimelineService timelineService;

        public TimelineMarkable(ITimelineService timelineService)
        {
            this.timelineService = timelineService;
        }

        public void RemoveAllMarks()
        {
            foreach (var archive in timelineService.Archives) archive.RemoveMarkers<ArchiveMarkerEntry>();
        }

        public void RemoveAllAdditionalDataMarks()
        {
            foreach (var archive in timelineService.Archives) archive.RemoveMarkers<AdditionalDataArchiveMarkerEntry>();
        }

        public void AddVcaMarks(IEnumerable<KeyValuePair<DateTime, DateTime>> spans, IVideoCameoContent content)
        {
            var marks = spans.Select(s => new VcaArchiveMarkerEntry { Begin = s.Key, Span = s.Value - s.Key }).ToList();
            foreach (var archive in timelineService.Archives.Where(a => a.CameoContent == content)) archive.AddMarkers(marks);
        }
    }
}
