using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  /// <summary>
  /// The selected pane's content changed: a player can now be attached to the speed slider of the pane's space.
  /// </summary>
  public delegate void ReadyForInstantPlaybackHandler(ICameoSpace space, ICameo cameo, ICameoContent oldContent);
}
