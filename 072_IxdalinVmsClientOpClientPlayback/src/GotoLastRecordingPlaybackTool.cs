/*
 * Playback tool whose Execute asks the base class's MediaPlayer to jump to the last recording.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  internal class GotoLastRecordingPlaybackTool : PlaybackToolBase
  {
    public GotoLastRecordingPlaybackTool(ITimelineService timelineService)
      : base(timelineService)
    {
    }

    public override void Execute()
    {
      MediaPlayer.JumpToLastRecording();
    }
  }
}
