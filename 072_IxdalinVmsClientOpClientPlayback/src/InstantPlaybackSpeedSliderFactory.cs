/*
 * Creates instant playback speed sliders and routes media players to them through a static manager
 * that maps each cameo space to its slider. Whenever the selected cameo content changes, every
 * registered slider is reset to no player. Then the ReadyForInstantPlayback handler, if set and
 * the cameo is not null, receives the cameo's space, the cameo and its previous content.
 */
using System.Collections;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost.Tools;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  public class InstantPlaybackSpeedSliderFactory : IToolControlFactory
  {
    public string Name
    {
      get { return typeof (InstantPlaybackSpeedSlider).Name; }
    }

    public Control MakeControl(string name)
    {
      return new InstantPlaybackSpeedSlider();
    }

    public void SetMediaPlayer(ICameoSpace space, IMediaPlayer mediaPlayer)
    {
      InstantPlaybackSpeedSliderMgr.SetInstantPlaybackSpeedSlider(space, mediaPlayer);
    }
  }

  public static class InstantPlaybackSpeedSliderMgr
  {
    private static readonly IDictionary CameoSpace2SpeedSliderCtrl;
    public static ReadyForInstantPlaybackHandler ReadyForInstantPlayback;

    static InstantPlaybackSpeedSliderMgr()
    {
      // Runs once, on first use of the manager type, so the CameoService subscription is made a
      // single time.
      CameoSpace2SpeedSliderCtrl = new Hashtable();
      CameoService.SelectedCameoContentChanged += CameoServiceSelectedCameoContentChanged;
    }

    internal static void AddInstantPlaybackSpeedSliderControl(ICameoSpace cs, InstantPlaybackSpeedSlider ctrl)
    {
      // Hashtable.Add throws if the same cameo space is registered twice.
      CameoSpace2SpeedSliderCtrl.Add(cs, ctrl);
    }

    private static void CameoServiceSelectedCameoContentChanged(ICameo cameo, ICameoContent oldContent)
    {
      foreach (var key in CameoSpace2SpeedSliderCtrl.Keys)
      {
        SetInstantPlaybackSpeedSlider((ICameoSpace) key, null);
      }
      if (ReadyForInstantPlayback != null && cameo != null)
      {
        ReadyForInstantPlayback(CameoService.GetCameoSpace(cameo), cameo, oldContent);
      }
    }

    public static void SetInstantPlaybackSpeedSlider(ICameoSpace space, IMediaPlayer player)
    {
      // A space with no registered slider is ignored, because the Hashtable indexer returns null
      // for a missing key.
      if (CameoSpace2SpeedSliderCtrl[space] != null)
      {
        ((InstantPlaybackSpeedSlider) CameoSpace2SpeedSliderCtrl[space]).SetMediaPlayer(player);
      }
    }
  }
}
