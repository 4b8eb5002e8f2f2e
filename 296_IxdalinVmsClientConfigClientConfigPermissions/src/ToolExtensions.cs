using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;

namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions
{
    public static class ToolExtensions
    {
        /// <summary>Puts a page's toolbar button in the area: it is disabled while the area is restricted for the user.</summary>
        public static void SetArea(this Tool tool, AreasEnum area)
        {
            tool.Enabled = !AreaServiceAccessor.IsRestricted(area);
        }
    }
}
