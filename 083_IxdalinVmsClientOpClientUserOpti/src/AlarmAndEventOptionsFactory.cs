/*
 * Builds a fresh AlarmAndEventOptions on each Create call; the factory is flagged
 * VisibleInPowerViewer(false).
 */
using Ixdalin.Vms.Shared.PowerViewer;

namespace Ixdalin.Vms.Client.OpClient.UserOptions.Ui.Imp.Options
{
  [VisibleInPowerViewer(false)]
  internal class AlarmAndEventOptionsFactory : IOptionFactory
  {
    public IOption Create()
    {
      return new AlarmAndEventOptions();
    }
  }
}
