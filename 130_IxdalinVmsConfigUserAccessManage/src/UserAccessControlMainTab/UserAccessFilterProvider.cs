using System;
using Ixdalin.Vms.Config.UserAccessManagement.CameraPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.DecoderPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.EventsAlarms;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.LogicalTree;
using Ixdalin.Vms.Config.UserAccessManagement.ServerAccess;

namespace Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab
{
    /// <summary>
    /// The models' filter: the text of the page's filter box; a server access row is shown while its server's name
    /// holds the text (any row while the box is empty).
    /// </summary>
    internal class UserAccessFilterProvider : IUserAccessFilterProvider
    {
        private readonly Filter filter;

        internal UserAccessFilterProvider(Func<string> filterText)
        {
            filter = new Filter(filterText);
        }

        public T GetUserAccessModelFilter<T>()
        {
            return (T)(object)filter;
        }

        private class Filter : IServerAccessModelFilter, ICameraPermissionsModelFilter, IDecoderPermissionsModelFilter, IEventsAlarmsAccessModelFilter, ILogicalTreeAuthorizationModelFilter
        {
            private readonly Func<string> filterText;

            internal Filter(Func<string> filterText)
            {
                this.filterText = filterText;
            }

            public bool IsVisible(ServerAccessModelRow row)
            {
                string text = filterText();
                return string.IsNullOrEmpty(text) || (row.Server.Server.DisplayName ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }
    }
}
