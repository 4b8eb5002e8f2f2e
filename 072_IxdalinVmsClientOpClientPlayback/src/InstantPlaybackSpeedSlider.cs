/*
 * Speed slider for instant playback that stays disabled at speed 1 until a media player is
 * assigned, and registers itself with InstantPlaybackSpeedSliderMgr under the cameo space it is
 * placed in.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Controls;
using Ixdalin.HostApplication.Api;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  internal class InstantPlaybackSpeedSlider : SpeedSlider, IToolContext
  {
    public InstantPlaybackSpeedSlider()
    {
      Speed = 1.0;
      Enable(false);
    }

    public override void SetMediaPlayer(IMediaPlayer player)
    {
      if (player == null)
      {
        Speed = 1.0;
        Enable(false);
        return;
      }
      Enable(true);
      this.mediaPlayer = player;
      // Maps the player's speed enum to a power of two, so an integer value of 2 shows 4.0 and -1
      // shows 0.5.
      Speed = Math.Pow(2.0, (int)this.mediaPlayer.Speed);
      this.mediaPlayer.PlayerStateChanged += OnPlaySpeedChanged;
    }

    public void SetContext(Control context)
    {
      // The context must be an ICameoSpace, or the cast throws.
      InstantPlaybackSpeedSliderMgr.AddInstantPlaybackSpeedSliderControl((ICameoSpace) context, this);
    }

    private void Enable(bool enable)
    {
      Enabled = enable;
      foreach (Widget t in Widgets)
      {
        t.IsEnabled = enable;
        if (!enable)
        {
          t.IsPressed = false;
          t.IsHilited = false;
          t.IsVisible = true;
        }
      }
    }
  }
}
