/*
 * Tool control factory that hands each created FrameSpeedSlider the media player and GUI
 * application it was built with; the requested name is ignored, and Name reports the slider's type
 * name.
 */
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.GuiHost.Tools;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  internal class FrameSpeedSliderFactory : IToolControlFactory
  {
    private readonly IMediaPlayer mediaPlayer;
    private readonly IGuiApplication guiApplication;

    public FrameSpeedSliderFactory(IMediaPlayer mediaPlayer, IGuiApplication guiApplication)
    {
      this.mediaPlayer = mediaPlayer;
      this.guiApplication = guiApplication;
    }

    public string Name
    {
      get { return typeof (FrameSpeedSlider).Name; }
    }

    public Control MakeControl(string name)
    {
      return new FrameSpeedSlider(mediaPlayer, guiApplication);
    }
  }
}
