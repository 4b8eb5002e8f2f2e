/*
 * Builds a separate DisplayIpAddressesInPrintAndSaveOption on every Create call, so callers never
 * share an instance.
 */
namespace Ixdalin.Vms.Client.OpClient.UserOptions.Ui.Imp.Options
{
  internal class DisplayIpAddressesInPrintAndSaveOptionsFactory : IOptionFactory
  {
    public IOption Create()
    {
      return new DisplayIpAddressesInPrintAndSaveOption();
    }
  }
}
