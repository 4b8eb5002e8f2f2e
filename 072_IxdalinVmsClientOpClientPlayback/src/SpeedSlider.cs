using System;
using System.IO;
using System.Xml;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Controls;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  /// <summary>
  /// Slider of a media player's speed: the thumb stands at the speed level (the power of two of the speed factor,
  /// -4 to 4); dragging it sets the player's speed.
  /// </summary>
  internal class SpeedSlider : SkinControl
  {
    protected IMediaPlayer mediaPlayer;
    private readonly ExtendedRectangleWDC dragController;
    private double speed = 1.0;

    public SpeedSlider()
    {
      var xml = new XmlDocument();
      xml.Load(new StringReader(Resources.SpeedSliderXml));
      LoadSkin(xml, Resources.SpeedSlider);
      Size = SkinSize;
      dragController = (ExtendedRectangleWDC)Widgets["Thumb"].DragController;
      dragController.MinValueX = -4.0;
      dragController.MaxValueX = 4.0;
    }

    /// <summary>The speed factor shown (1 is normal speed).</summary>
    public double Speed
    {
      get => speed;
      set
      {
        speed = value;
        dragController.ValueX = Math.Log(value, 2.0);
        Invalidate();
      }
    }

    public virtual void SetMediaPlayer(IMediaPlayer player)
    {
      mediaPlayer = player;
    }

    protected void OnPlaySpeedChanged(object sender, PlayerStateChangeEventArgs e)
    {
      Speed = Math.Pow(2.0, (int)mediaPlayer.Speed);
    }

    protected override void OnWidgetDragEnd(Widget widget)
    {
      base.OnWidgetDragEnd(widget);
      if (mediaPlayer != null)
      {
        mediaPlayer.Speed = (PlaybackSpeed)(int)Math.Round(dragController.ValueX);
        Speed = Math.Pow(2.0, (int)mediaPlayer.Speed);
      }
    }
  }
}
