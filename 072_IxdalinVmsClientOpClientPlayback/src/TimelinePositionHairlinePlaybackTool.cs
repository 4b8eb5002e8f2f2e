/*
 * Playback tool that sets the timeline time from the control it was placed in, then scrolls the
 * timeline view so the selection start is visible. Its factory builds each tool from the stored
 * timeline service, time controller and view model.
 */
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineControl;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  internal class TimelinePositionHairlinePlaybackTool : PlaybackToolBase, IToolContext
  {
    private readonly ITimelineTimeController controller;
    private readonly TimelineViewModel viewModel;
    /// <summary>
    /// Set through SetContext; Execute passes it to the controller, so it is null if the tool runs
    /// before a context is assigned.
    /// </summary>
    private Control control;

    public TimelinePositionHairlinePlaybackTool(
      ITimelineService timelineService,
      ITimelineTimeController controller,
      TimelineViewModel viewModel)
      : base(timelineService)
    {
      this.controller = controller;
      this.viewModel = viewModel;
    }

    public override void Execute()
    {
      this.controller.SetCurrentTimelineTimePosition(this.control);
      var selectionStartTime = this.viewModel.SelectionStartTime;
      // A selection start inside the visible window, bounds included, needs no scrolling.
      if (selectionStartTime >= this.viewModel.ViewStartTime
          && selectionStartTime <= this.viewModel.ViewStartTime + this.viewModel.ViewTimeSpan)
      {
        return;
      }

      // Otherwise the view moves so the selection start sits in the middle: with a one-hour view
      // span, the new view start is 30 minutes before the selection start.
      this.viewModel.MoveToCommand.Execute(selectionStartTime - (this.viewModel.ViewTimeSpan.MultiplyBy(0.5)));
    }

    public void SetContext(Control context)
    {
      this.control = context;
    }
  }

  internal class TimelinePositionHairlinePlaybackToolFactory : IToolFactory
  {
    private readonly ITimelineService timelineService;
    private readonly ITimelineTimeController timelineTimeController;
    private readonly TimelineViewModel viewModel;

    private TimelinePositionHairlinePlaybackToolFactory(
      ITimelineService timelineService,
      ITimelineTimeController timelineTimeController,
      TimelineViewModel viewModel)
    {
      this.timelineService = timelineService;
      this.timelineTimeController = timelineTimeController;
      this.viewModel = viewModel;
    }

    public string Name
    {
      get { return typeof(TimelinePositionHairlinePlaybackTool).Name; }
    }

    public Tool MakeTool(string name)
    {
      return new TimelinePositionHairlinePlaybackTool(this.timelineService, this.timelineTimeController, this.viewModel);
    }
  }
}
