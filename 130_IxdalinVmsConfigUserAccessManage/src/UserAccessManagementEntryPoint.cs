using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.UserAccessManagement.LdapGroups;
using EntryPoint = Ixdalin.Vms.Config.Core.EntryPoint;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// The extension's entry for the configuration client's plug-in loader: publishes the user access page
    /// (UserAccessControl) and registers the command that opens the LDAP server settings (LdapServerSettingsCommand).
    /// </summary>
    internal class UserAccessManagementEntryPoint : EntryPoint
    {
        private static readonly UserAccessManagementEntryPoint Instance = new UserAccessManagementEntryPoint();

        [RxEntryPoint]
        public static bool Entry(Message msg, Object data)
        {
            return Instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            GuiHost.CommandMgr.RegisterCommand(new LdapServerSettingsCommand());
            return base.OnLoad(data);
        }

        protected override ConfigurationControl[] RegisterConfigControls()
        {
            return new ConfigurationControl[] { new UserAccessControl() };
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
