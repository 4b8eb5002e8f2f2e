/*
 * Plugs the device configuration exporter into the host. The host calls the static Entry method,
 * which forwards each message to one shared instance. On load, the export command is registered
 * with the GUI host's command manager.
 */
using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;

namespace Ixdalin.Vms.Config.DeviceConfigExporter
{
    internal class BISConfigExporterEntryPoint : EntryPoint
    {
        private BISConfigExporterEntryPoint()
            : base()
        {
        }

        private static readonly BISConfigExporterEntryPoint Instance = new BISConfigExporterEntryPoint();

        [RxEntryPoint]
        public static bool Entry(Ixdalin.RuntimeExtension.Message msg, Object data)
        {
            return Instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {
            GuiHost.CommandMgr.RegisterCommand(new BisConfigExporterCommand());
            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
    }
}
