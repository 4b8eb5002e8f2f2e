using System;
using System.ComponentModel;
using System.Windows.Input;
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineControl
{
    /// <summary>
    /// The timeline's view: the shown time window (start and span, UTC), the time zone it is shown in, the archive header
    /// width, and the selected playback time, which is the timeline service's selection.
    /// </summary>
    public class TimelineViewModel : BindableBase
    {
        private readonly ITimelineService timelineService;
        private DateTime viewStartTime;
        private TimeSpan viewTimeSpan = TimeSpan.FromHours(1);
        private TimeZoneInfo viewTimeZone = TimeZoneInfo.Local;
        private double archiveHeaderWidth = 150.0;

        public TimelineViewModel(ITimelineService timelineService)
        {
            this.timelineService = timelineService ?? throw new ArgumentNullException(nameof(timelineService));
            this.viewStartTime = this.SelectionStartTime - this.viewTimeSpan.MultiplyBy(0.5);
            this.MoveToCommand = new MoveTo(this);
            timelineService.PropertyChanged += this.OnTimelineServicePropertyChanged;
        }

        /// <summary>The right mouse button was clicked on the timeline.</summary>
        public event EventHandler RightClick;

        /// <summary>Start of the selected time (UTC).</summary>
        public DateTime SelectionStartTime => this.timelineService.SelectedTime.StartTimeUtc;

        /// <summary>Start of the shown time window (UTC).</summary>
        public DateTime ViewStartTime
        {
            get => this.viewStartTime;
            set => this.SetProperty(ref this.viewStartTime, value);
        }

        /// <summary>Length of the shown time window.</summary>
        public TimeSpan ViewTimeSpan
        {
            get => this.viewTimeSpan;
            set => this.SetProperty(ref this.viewTimeSpan, value);
        }

        public TimeZoneInfo ViewTimeZone
        {
            get => this.viewTimeZone;
            set => this.SetProperty(ref this.viewTimeZone, value);
        }

        public double ArchiveHeaderWidth
        {
            get => this.archiveHeaderWidth;
            set => this.SetProperty(ref this.archiveHeaderWidth, value);
        }

        /// <summary>Moves the shown window to start at the given time (UTC, the command's parameter).</summary>
        public ICommand MoveToCommand { get; }

        /// <summary>
        /// Selects the given time for playback (the player moves there); with <paramref name="bringIntoView"/> a time outside
        /// the shown window is centred, with <paramref name="pause"/> the player is paused first.
        /// </summary>
        public void SetSelectedTimeForPlayback(DateTime timeUtc, bool bringIntoView, bool pause)
        {
            if (pause)
            {
                this.timelineService.Player.Pause();
            }

            this.timelineService.SelectedTime = new TimelineRange(timeUtc);
            if (bringIntoView && (timeUtc < this.ViewStartTime || timeUtc > this.ViewStartTime + this.ViewTimeSpan))
            {
                this.ViewStartTime = timeUtc - this.ViewTimeSpan.MultiplyBy(0.5);
            }
        }

        internal void OnRightClick()
        {
            this.RightClick?.Invoke(this, EventArgs.Empty);
        }

        private void OnTimelineServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITimelineService.SelectedTime))
            {
                this.RaisePropertyChanged(nameof(this.SelectionStartTime));
            }
        }

        private sealed class MoveTo : ICommand
        {
            private readonly TimelineViewModel owner;

            public MoveTo(TimelineViewModel owner) => this.owner = owner;

            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => parameter is DateTime;

            public void Execute(object parameter) => this.owner.ViewStartTime = (DateTime)parameter;
        }
    }
}
