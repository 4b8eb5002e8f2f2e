/*
 * Exposes the schedules configuration page through a single static instance of the base entry
 * point. The runtime calls Entry, which hands each message to that instance's ProcessEntryPoint.
 * RegisterConfigControls builds the SchedulesPage with the server information client fetched from
 * the service provider.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.Schedules;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using EntryPoint = Ixdalin.Vms.Config.Core.EntryPoint;

namespace Schedules
{
    internal class SchedulesEntryPoint : EntryPoint
    {
        static private SchedulesEntryPoint instance = new SchedulesEntryPoint();

        private SchedulesEntryPoint()
        {
        }

        #region RxEntryPoint methods

        /// <summary>
        /// Returns true without looking at data.
        /// </summary>
        protected override bool OnUnload(object data)
        {
            return true;
        }

        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            return instance.ProcessEntryPoint(msg, data);
        }
        #endregion


        protected override ConfigurationControl[] RegisterConfigControls()
        {
            IServerInformationClient serverInformationClient = ServiceProvider.GetObject<IServerInformationClient>();
            return (new ConfigurationControl[] { new SchedulesPage(serverInformationClient) });
        }
    }
}
