using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  /// <summary>
  /// Moves the timeline's time position.
  /// </summary>
  internal interface ITimelineTimeController
  {
    /// <summary>Moves the player to the time entered in the time box among the context's controls.</summary>
    void SetCurrentTimelineTimePosition(Control context);
  }

  /// <summary>
  /// Takes the time entered in the <see cref="TimelineTime"/> box of the tool's toolbar to the box's media player.
  /// </summary>
  internal class TimelineTimeController : ITimelineTimeController
  {
    public void SetCurrentTimelineTimePosition(Control context)
    {
      var timelineTime = context?.Controls.OfType<TimelineTime>().FirstOrDefault();
      if (timelineTime != null)
      {
        timelineTime.MediaPlayer.CurrentPositionUtc = timelineTime.CurrentPositionUtc;
      }
    }
  }
}
