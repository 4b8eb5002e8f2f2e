/*
 * Playback tool whose Execute asks the base class's MediaPlayer to jump to the first recording.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  internal class GotoFirstRecordingPlaybackTool : PlaybackToolBase
  {
    public GotoFirstRecordingPlaybackTool(ITimelineService timelineService)
      : base(timelineService)
    {
    }

    public override void Execute()
    {
      MediaPlayer.JumpToFirstRecording();
    }
  }
}
