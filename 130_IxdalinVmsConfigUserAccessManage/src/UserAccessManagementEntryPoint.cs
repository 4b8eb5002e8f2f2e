using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.UserAccessManagement.LdapGroups;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// The extension's entry for the configuration client's plug-in loader: registers the command that opens the LDAP
    /// server settings (LdapServerSettingsCommand).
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
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
