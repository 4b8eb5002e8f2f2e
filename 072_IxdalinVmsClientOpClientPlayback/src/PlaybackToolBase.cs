using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  /// <summary>
  /// Base of the playback tools: they act on the media player of the timeline service.
  /// </summary>
  internal abstract class PlaybackToolBase : Tool
  {
    protected PlaybackToolBase(ITimelineService timelineService)
    {
      TimelineService = timelineService;
    }

    protected ITimelineService TimelineService { get; }

    protected ITimelineMediaPlayer MediaPlayer => TimelineService.Player;
  }
}
