/*
 * Tool that hands the view model's GotoNext command to PlaybackCommandTool, plus a factory named
 * after the tool that builds each tool over the one view model it holds and ignores the requested
 * name.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
    internal class TimelineNextRecordingPlaybackTool : PlaybackCommandTool
    {
        public TimelineNextRecordingPlaybackTool(TimelineGotoRecordingViewModel viewModel)
            : base(viewModel.GotoNext)
        {
        }
    }

    internal class TimelineNextRecordingPlaybackToolFactory : IToolFactory
    {
        private readonly TimelineGotoRecordingViewModel viewModel;

        public TimelineNextRecordingPlaybackToolFactory(TimelineGotoRecordingViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public string Name
        {
            get { return nameof(TimelineNextRecordingPlaybackTool); }
        }

        public Tool MakeTool(string name)
        {
            return new TimelineNextRecordingPlaybackTool(viewModel);
        }
    }
}
