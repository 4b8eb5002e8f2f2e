/*
 * Returns a new DisplayGpuDecodingOptions from each Create call, never a shared one.
 */
namespace Ixdalin.Vms.Client.OpClient.UserOptions.Ui.Imp.Options
{
  internal class DisplayGpuDecodingOptionsFactory : IOptionFactory
  {
    public IOption Create()
    {
      return new DisplayGpuDecodingOptions();
    }
  }
}
