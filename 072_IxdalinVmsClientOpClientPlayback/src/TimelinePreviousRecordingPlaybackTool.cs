/*
 * Tool that hands the view model's GotoPrevious command to PlaybackCommandTool, plus a factory
 * named after the tool that builds each tool over the one view model it holds and ignores the
 * requested name.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
    internal class TimelinePreviousRecordingPlaybackTool : PlaybackCommandTool
    {
        public TimelinePreviousRecordingPlaybackTool(TimelineGotoRecordingViewModel viewModel)
            : base(viewModel.GotoPrevious)
        {
        }
    }

    internal class TimelinePreviousRecordingPlaybackToolFactory : IToolFactory
    {
        private readonly TimelineGotoRecordingViewModel viewModel;

        public TimelinePreviousRecordingPlaybackToolFactory(TimelineGotoRecordingViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public string Name
        {
            get { return nameof(TimelinePreviousRecordingPlaybackTool); }
        }

        public Tool MakeTool(string name)
        {
            return new TimelinePreviousRecordingPlaybackTool(viewModel);
        }
    }
}
