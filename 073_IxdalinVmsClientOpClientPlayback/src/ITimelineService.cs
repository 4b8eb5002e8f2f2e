using Ixdalin.Frontend.Framework.Common;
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
        /// Fires the refresh requested event.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Event notify user that timeline wants to refresh button states
        /// </summary>
        event EventHandler RefreshRequested;
    }
}
