using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Defines the timeline archive contract
    /// </summary>
    public interface ITimelineArchive : INotifyPropertyChanged
    {
        /// <summary>
        /// Id of the camera for which this timeline is provided by the service
        /// </summary>
        InstanceId CameraId { get; }

        /// <summary>
        /// Sort key
        /// </summary>
        int SortKey { get; set; }

        /// <summary>
        /// Display name
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Source type
        /// </summary>
        PlaybackSourceType SourceType { get; }

        /// <summary>
        /// Cameo content
        /// </summary>
        object CameoContent { get; }

        /// <summary>
        /// Number of markers added to the timeline
        /// </summary>
        int MarkerCount { get; }

        /// <summary>
        /// Request the timeline with the list of archive entries with the given parameters from service
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="span"></param>
        /// <param name="viewWidth"></param>
        /// <returns></returns>
        Task<IList<ArchiveEntry>> GetEntriesAsync(DateTime startTime, TimeSpan span, int viewWidth);

        /// <summary>
        /// Add additional markers to timeline
        /// </summary>
        /// <param name="markers"></param>
        void AddMarkers(IEnumerable<ArchiveMarkerEntry> markers);

        /// <summary>
        /// Remove the marker types defined in the template argument
        /// </summary>
        /// <typeparam name="T"></typeparam>
        void RemoveMarkers<T>() where T : ArchiveMarkerEntry;
    }
}
