using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;

namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions
{
    /// <summary>
    /// Gap fill: the static entry the config pages use to assign their controls to permission areas,
    /// to ask whether an area is restricted and to restrict their menus. It forwards to the
    /// IAreaService and IPermissionsService wired into the service provider (ConfigPermissions.Imp).
    /// </summary>
    public static class AreaServiceAccessor
    {
        private static IAreaService AreaService => ServiceProvider.GetObject<IAreaService>();

        private static IPermissionsService PermissionsService => ServiceProvider.GetObject<IPermissionsService>();

        /// <summary>Assigns the controls (and so their children) to the area.</summary>
        public static void SetArea(AreasEnum area, params Control[] controls)
        {
            IAreaService areaService = AreaService;
            foreach (Control control in controls)
            {
                areaService.SetArea(control, area);
            }
        }

        public static bool IsRestricted(AreasEnum area)
        {
            return PermissionsService.IsRestricted(area);
        }

        public static MenuProvider Decorate(AreasEnum area, MenuProvider menuProvider)
        {
            return PermissionsService.Decorate(area, menuProvider);
        }

        public static MenuProvider2 Decorate(AreasEnum area, MenuProvider2 menuProvider)
        {
            return PermissionsService.Decorate(area, menuProvider);
        }

        public static IGridContextMenuBuilder Decorate(AreasEnum area, IGridContextMenuBuilder builder)
        {
            return PermissionsService.Decorate(area, builder);
        }
    }
}
