/*
 * Creates a new DisplayExtendedDiagnosticsOption per Create call, so no instance is shared.
 */
namespace Ixdalin.Vms.Client.OpClient.UserOptions.Ui.Imp.Options
{
  internal class DisplayExtendedDiagnosticsOptionFactory : IOptionFactory
  {
    public IOption Create()
    {
      return new DisplayExtendedDiagnosticsOption();
    }
  }
}
