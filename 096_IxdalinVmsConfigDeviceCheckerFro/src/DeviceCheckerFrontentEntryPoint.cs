/*
 * Plugs the device monitor into the host GUI. The host calls the static Entry method, which
 * forwards the message to one private instance through ProcessEntryPoint. On load, that instance
 * fetches the filter factory, the recent filter text list and the server information client from
 * the service provider. It then creates a new device states client and registers a single
 * DeviceMonitorCommand with the host's command manager. Unload does nothing and reports success.
 */
using System.Collections.Generic;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.ServerData;
using Ixdalin.Vms.Config.DeviceCheckerFrontend.View;
using Ixdalin.Vms.Filter;
using IFilterFactory = Ixdalin.Vms.Filter.IFilterFactory;

namespace Ixdalin.Vms.Config.DeviceCheckerFrontend
{
    class DeviceCheckerFrontentEntryPoint : EntryPoint
    {
        #region private / protected
        /// <summary>
        /// With the private constructor, this field makes every Entry call reach the same instance.
        /// </summary>
        private static readonly DeviceCheckerFrontentEntryPoint Instance = new DeviceCheckerFrontentEntryPoint();

        private DeviceCheckerFrontentEntryPoint()
        {
        }

        /// <summary>
        /// required entry point
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {

            return Instance.ProcessEntryPoint(msg, data);
        }

        protected override bool OnLoad(object data)
        {

            // These two objects are looked up by string key, while the server information client
            // below is looked up by type alone.
            var filterFactory = ServiceProvider.GetObject<IFilterFactory>("FilterFactory");
            var filterTextBoxRecentList = ServiceProvider.GetObject<IList<string>>("FilterTextBoxRecentList");
            IDeviceStatesClient deviceStatesClient = new DeviceStatesClient();
            var serverInformationClient = ServiceProvider.GetObject<IServerInformationClient>();
            // The command keeps these references and reuses them on every execution.
            GuiHost.CommandMgr.RegisterCommand(new DeviceMonitorCommand(deviceStatesClient, filterFactory, filterTextBoxRecentList, serverInformationClient));

            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }
        #endregion
    }
}
