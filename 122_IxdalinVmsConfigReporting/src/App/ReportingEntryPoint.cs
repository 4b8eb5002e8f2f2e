/*
 * Builds the reporting commands and registers them with the GUI host when the module loads.
 * Loading resolves four services from the IoC provider and passes them to a ReportManager, along
 * with the current object repository and a factory for temporary latest repositories. The static
 * Entry method, marked as the runtime entry point, forwards each message to the single shared
 * instance's ProcessEntryPoint. Unloading does no cleanup and reports success.
 */
using System.Linq;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.UserAccessManagement.Reporting;
using Ixdalin.Vms.Core;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.Reporting.App
{
    public class ReportingEntryPoint : EntryPoint
    {
        private static readonly ReportingEntryPoint EntryPoint = new ReportingEntryPoint();
        public static ReportingEntryPoint Instance => EntryPoint;

        protected override bool OnLoad(object data)
        {
            var userAuthenticationService = IoCServiceProvider.ServiceProvider.GetObject<IUserAuthenticationService>();
            var eventManager = IoCServiceProvider.ServiceProvider.GetObject<IEventManager>();
            var userReportingDataProvider = IoCServiceProvider.ServiceProvider.GetObject<IUserReportingDataProvider>();
            var serverInformationClient = IoCServiceProvider.ServiceProvider.GetObject<IServerInformationClient>();
            // The lambda delays repository creation until ReportManager invokes it, and each
            // invocation calls CreateTemporaryLatest again rather than reusing one result.
            var reportManager = new ReportManager(userAuthenticationService, eventManager, ObjectRepositoryAccess.Current, () => ObjectRepositoryAccess.CreateTemporaryLatest(), userReportingDataProvider, serverInformationClient);

            // ToList materializes the command sequence before any command is registered.
            reportManager.GetReportingCommands().ToList().ForEach(command =>
            {
                GuiHost.CommandMgr.RegisterCommand(command);
            });

            return true;
        }

        protected override bool OnUnload(object data)
        {
            return true;
        }

        [RxEntryPoint]
        //Entry Point for the application
        public static bool Entry(Message msg, object data)
        {
            return Instance.ProcessEntryPoint(msg, data);
        }
    }
}
