/*
 * Launches the sub-program passed as its argument by handing its InterpretResourceData to the
 * launch service. Returns false only when the argument is not an ISubProgramOrMonitorWall. A
 * launch failure is shown in an error box and still returns true.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp {
  public class SubProgramsLaunchAction : IAction {
    private readonly ISubProgramsLaunchService launchService;

    public SubProgramsLaunchAction(ISubProgramsLaunchService subProgramsLaunchService) {
      this.launchService = subProgramsLaunchService;
    }

    public bool PerformAction(object obj) {
      var subProgram = obj as ISubProgramOrMonitorWall;
      if (subProgram == null) {
        return false;
      }

      try {
        this.launchService.LaunchSubProgram(subProgram.InterpretResourceData);
      } catch (SubProgramsLaunchException exc) {
        MessageBox.ShowError(exc.Message);
      }

      return true;
    }
  }
}
