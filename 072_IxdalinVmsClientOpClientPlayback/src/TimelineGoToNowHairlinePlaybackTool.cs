/*
 * Playback tool that moves the timeline's selected playback time to the current UTC time through
 * TimelineViewModel, plus a factory that builds the tool from a stored timeline service and view
 * model.
 */
using System;

using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineControl;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
    internal class TimelineGoToNowHairlinePlaybackTool : PlaybackToolBase
    {
        private readonly TimelineViewModel viewModel;

        public TimelineGoToNowHairlinePlaybackTool(ITimelineService timelineService, TimelineViewModel viewModel)
            : base(timelineService)
        {
            this.viewModel = viewModel;
        }

        public override void Execute()
        {
            // We use the timeline's view model to set the "now timestamp".
            this.viewModel.SetSelectedTimeForPlayback(DateTime.UtcNow, true, true);
        }
    }

    public class TimelineGoToNowHairlinePlaybackToolFactory : IToolFactory
    {
        private readonly ITimelineService timelineService;
        private readonly TimelineViewModel viewModel;

        private TimelineGoToNowHairlinePlaybackToolFactory(ITimelineService timelineService, TimelineViewModel viewModel)
        {
            this.timelineService = timelineService;
            this.viewModel = viewModel;
        }

        public string Name
        {
            get { return typeof(TimelineGoToNowHairlinePlaybackTool).Name; }
        }

        /// <summary>
        /// Each call returns a new tool that shares the factory's service and view model; the name
        /// argument is ignored.
        /// </summary>
        public Tool MakeTool(string name)
        {
            return new TimelineGoToNowHairlinePlaybackTool(this.timelineService, this.viewModel);
        }
    }
}
