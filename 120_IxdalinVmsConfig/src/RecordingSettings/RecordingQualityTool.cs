/*
 * Host application tool that, when executed, calls QualityLevels on the entry point's page.
 */
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config.RecordingSettings
{
  public class RecordingQualityTool : Tool
  {
    public RecordingQualityTool()
    {
    }

    public override void Execute()
    {
      EntryPoint.Page.QualityLevels();
    }
  }
}
