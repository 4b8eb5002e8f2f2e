/*
 * Builds a fresh MapTabOptions on each Create call; the factory is flagged
 * VisibleInPowerViewer(false).
 */
using Ixdalin.Vms.Shared.PowerViewer;

namespace Ixdalin.Vms.Client.OpClient.UserOptions.Ui.Imp.Options
{
  [VisibleInPowerViewer(false)]
  internal class MapTabOptionsFactory : IOptionFactory
  {
    public IOption Create()
    {
      return new MapTabOptions();
    }
  }
}
