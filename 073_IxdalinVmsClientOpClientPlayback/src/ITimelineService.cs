using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using System;
using System.ComponentModel;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Defines the timeline service contract
    /// </summary>
    public interface ITimelineService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the media player which provides the video
        /// </summary>
        ITimelineMediaPlayer Player { get; }

        /// <summary>
        /// Gets or sets the selected time
        /// </summary>
        TimelineRange SelectedTime { get; set; }

        /// <summary>
        /// Returns a list of archives
        /// </summary>
        IObservableReadOnlyList<ITimelineArchive> Archives { get; }

        /// <summary>
        /// Gets or sets the selected archive of the timeline
        /// </summary>
        ITimelineArchive SelectedArchive { get; set; }

        /// <summary>
        /// Returns the archive of the given cameo content, or null
        /// </summary>
        ITimelineArchive FindArchive(IDibosArchiveCompatibleCameoContent cameoContent);

        /// <summary>
        /// Adds an archive for the given cameo content to the timeline; null if it has one already
        /// </summary>
        ITimelineArchive CreateArchive(IDibosArchiveCompatibleCameoContent cameoContent);

        /// <summary>
        /// Removes the archive from the timeline
        /// </summary>
        void RemoveArchive(ITimelineArchive archive);

        /// <summary>
        /// Removes all archives from the timeline
        /// </summary>
        void RemoveAllArchives();

        /// <summary>
        /// Fires the refresh requested event.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Event notify user that timeline wants to refresh button states
        /// </summary>
        event EventHandler RefreshRequested;
    }
}
