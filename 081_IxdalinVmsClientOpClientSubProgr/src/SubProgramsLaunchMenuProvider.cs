/*
 * Builds a one-item context menu that launches a sub-program and shows launch failures in an error
 * box. Menu stores the tag's sub-program in a field that the click handler reads later. A click
 * therefore acts on whatever the last Menu call received.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using System;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp {
  internal sealed class SubProgramsLaunchMenuProvider : MenuProvider {
    private readonly ISubProgramsLaunchService launchService;
    private ISubProgramOrMonitorWall subProgram;

    public SubProgramsLaunchMenuProvider(ISubProgramsLaunchService subProgramsLaunchService) {
      this.launchService = subProgramsLaunchService;
    }

    /// <summary>
    /// Tags that are not sub-programs, or are monitor walls, get no menu and clear the stored item.
    /// </summary>
    public Menu Menu(object tag) {
      this.subProgram = tag as ISubProgramOrMonitorWall;
      if (this.subProgram == null || this.subProgram.IsMonitorWall) {
        this.subProgram = null;
        return null;
      }

      var menu = new ContextMenu();

      var item = new MenuItem(Resources.Resources.IDS_LAUNCHSUBPROGRAM, this.MenuItem_OnClick);
      item.MergeOrder = -5;
      menu.MenuItems.Add(item);

      return menu;
    }

    private void MenuItem_OnClick(object sender, EventArgs e) {
      try {
        if (this.subProgram == null) {
          return;
        }

        this.launchService.LaunchSubProgram(this.subProgram.InterpretResourceData);
      } catch (SubProgramsLaunchException exc) {
        Ixdalin.HostApplication.GuiHost.MessageBox.ShowError(exc.Message);
      }
    }
  }
}
