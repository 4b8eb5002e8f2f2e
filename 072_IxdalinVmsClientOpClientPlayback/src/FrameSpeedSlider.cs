/*
 * A skinned scrub slider that moves the media player's position while its thumb is held away from
 * the centre. Dragging stores the thumb's horizontal value as speed. A 250 ms timer then pauses
 * playback and shifts CurrentPositionUtc by 160 ms per unit of speed on each tick. Releasing the
 * thumb low on the track, or the player starting to play, recentres the thumb and zeroes speed,
 * which stops the stepping.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;

using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Controls;
using Ixdalin.HostApplication.GuiHost;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  internal class FrameSpeedSlider : SkinControl
  {
    private readonly IMediaPlayer mediaPlayer;
    private readonly ExtendedRectangleWDC dragController;
    private readonly System.Timers.Timer timer;
    private readonly IGuiApplication application;

    /// <summary>
    /// Horizontal range of the thumb; ValueX is converted straight into speed, so speed lies
    /// between -100 and 100.
    /// </summary>
    private const double Min = -100.0;
    private const double Max = 100.0;
    private int speed;

    private FrameSpeedSlider() : this(null, GuiHost.Application)
    {
    }

    public FrameSpeedSlider(IMediaPlayer mediaPlayer, IGuiApplication application)
    {
      this.mediaPlayer = mediaPlayer;
      this.application = application;

      var xml = new XmlDocument();
      xml.Load(new StringReader(Resources.ScratcherXml));
      LoadSkin(xml, Resources.Scratcher);
      Size = SkinSize;

      // Relies on the skin loaded above containing a widget named Thumb whose drag controller is
      // an ExtendedRectangleWDC.
      dragController = (ExtendedRectangleWDC)Widgets["Thumb"].DragController;
      dragController.MinValueX = Min;
      dragController.MaxValueX = Max;
      dragController.MinValueY = 0.0;
      dragController.MaxValueY = 10.0;
      dragController.ValueX = 0.0;
      dragController.ValueY = 0.0;

      speed = 0;

      timer = new System.Timers.Timer(250);
      timer.Elapsed += timer_Elapsed;
      timer.Start();
      if (mediaPlayer != null)
      {
        mediaPlayer.PlayerStateChanged += mediaPlayer_PlayerStateChanged;
      }
      BackColor = Color.Transparent;
      application.Appearance.Changed += Appearance_Changed;
    }

    private void mediaPlayer_PlayerStateChanged(object sender, PlayerStateChangeEventArgs e)
    {
      // Playback resuming recentres the thumb, so the timer stops moving the position.
      if (mediaPlayer.IsPlaying)
      {
        moveCenter();
      }
    }

    private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      // While the thumb is off centre each tick keeps the player paused; with speed 0 the tick
      // does nothing.
      if (mediaPlayer.IsPlaying && speed != 0)
      {
        mediaPlayer.Pause();
      }
      if (speed != 0)
      {
        UpdatePosition();
      }
    }

    protected override void OnWidgetDragEnd(Widget widget)
    {
      base.OnWidgetDragEnd(widget);
      // A release with ValueY below 3, on the 0 to 10 vertical range, snaps back to centre; a
      // release at 3 or higher leaves the thumb in place, and stepping continues.
      if (dragController.ValueY < 3.0)
      {
        moveCenter();
        return;
      }
      speed = Convert.ToInt32(dragController.ValueX);
    }

    private void moveCenter()
    {
      dragController.ValueX = 0.0;
      dragController.ValueY = 0.0;
      speed = 0;
    }

    private void UpdatePosition()
    {
      if (dragController.ValueX != 0.0)
      {
        var nexttime = mediaPlayer.CurrentPositionUtc;
        // Each tick moves 160 ms per speed unit: speed 50 moves 8000 ms forward, and speed -25
        // moves 4000 ms back.
        mediaPlayer.CurrentPositionUtc = nexttime.AddMilliseconds(160*speed);
      }
    }

    protected override void OnWidgetDragMove(Widget widget)
    {
      base.OnWidgetDragMove(widget);
      speed = Convert.ToInt32(dragController.ValueX);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        timer.Stop();
        timer.Elapsed -= timer_Elapsed;
        timer.Dispose();
        if (mediaPlayer != null)
        {
          mediaPlayer.PlayerStateChanged -= mediaPlayer_PlayerStateChanged;
        }
        application.Appearance.Changed -= Appearance_Changed;
      }
      base.Dispose(disposing);
    }

    private void Appearance_Changed(HostApplication.Api.Appearance appearance)
    {
      Hsl.Hue = appearance["SkinControlBase"].GetHue();
      Hsl.Saturation = appearance["SkinControlBase"].GetSaturation();
    }
  }
}
