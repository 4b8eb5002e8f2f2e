/*
 * Applies the user's always-maximized permission to every monitor form each time the application
 * reports new forms.
 */
using System;

using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Client.OpClient.GeneralController
{
    internal class AlwaysMaximizedHandler
    {
        private readonly IUserPermissions userPermissions;

        internal AlwaysMaximizedHandler(IGuiApplication application, IUserPermissions userPermissions)
        {
            this.userPermissions = userPermissions;
            application.FormsAdded += Application_FormsAdded;
        }

        private void Application_FormsAdded(object? sender, EventArgs e)
        {
            // Covers all monitor forms on each FormsAdded event, so forms that were already set
            // get the same value again.
            foreach (IMonitorForm monitorForm in MonitorService.MonitorForms)
            {
                monitorForm.AlwaysMaximized = userPermissions.OperatorClientAlwaysMaximized;
            }
        }
    }
}
