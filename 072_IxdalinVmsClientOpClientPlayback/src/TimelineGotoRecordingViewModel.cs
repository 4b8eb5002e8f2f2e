/*
 * View model behind the next and previous recording tools. It holds the selected recording mode
 * and an enabled flag that tracks whether the timeline service has any archives. Both commands
 * jump the service's player by SelectedMode, and they can run only while IsEnabled is true.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Frontend.Framework.Wpf;

using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
    internal class TimelineGotoRecordingViewModel : BindableBase
    {
        private bool isEnabled;
        private RecordingMode selectedMode;

        public TimelineGotoRecordingViewModel(ITimelineService timelineService)
        {
            GotoNext = new DelegateCommand(() => timelineService?.Player.JumpToNextRecording(SelectedMode),
                () => IsEnabled);

            GotoPrevious = new DelegateCommand(() => timelineService?.Player.JumpToPreviousRecording(SelectedMode),
                () => IsEnabled);

            // IsEnabled starts false and changes only when the archive collection changes, so
            // archives already present at construction leave it false until the next change.
            timelineService.Archives.CollectionChanged += (sender, args) => IsEnabled = timelineService.Archives.Any();
        }

        public ICommand GotoNext { get; }

        public ICommand GotoPrevious { get; }

        public bool IsEnabled
        {
            get => isEnabled;
            private set
            {
                SetProperty(ref isEnabled, value);
                ((DelegateCommand)GotoNext).RaiseCanExecuteChanged();
                ((DelegateCommand)GotoPrevious).RaiseCanExecuteChanged();
            }
        }

        public RecordingMode SelectedMode
        {
            get => selectedMode;
            set => SetProperty(ref selectedMode, value);
        }
    }
}
