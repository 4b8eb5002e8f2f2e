using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Config.SnmpConfiguration
{
    /// <summary>
    /// Registers the command "SnmpSettings" with the host when the extension loads; it opens the SNMP settings dialog.
    /// </summary>
    internal class SnmpConfigurationEntryPoint : EntryPoint
    {
        private static readonly SnmpConfigurationEntryPoint Instance = new SnmpConfigurationEntryPoint();

        [RxEntryPoint]
        public static bool Entry(Message msg, Object data)
        {
            return Instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            GuiHost.CommandMgr.RegisterCommand(new SnmpSettingsCommand());
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
    }

    /// <summary>
    /// Opens the SNMP settings dialog on the config client's event manager.
    /// </summary>
    public class SnmpSettingsCommand : Ixdalin.HostApplication.Api.ICommand
    {
        public string Name
        {
            get { return "SnmpSettings"; }
        }

        public void Execute()
        {
            using (var form = new SnmpConfigurationForm(ServiceProvider.GetObject<IEventManager>()))
            {
                form.ShowDialog();
            }
        }
    }
}
