using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services.ServerServices.Common;
using Ixdalin.Vms.Shared.Export;
using Ixdalin.Vms.Shared.ScheduleManagerService;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService
{
    /// <summary>
    /// Hosts the device control service. The service instances WCF creates take the server's
    /// parts from the statics the host's constructor sets, so the last host built decides what
    /// every instance sees; a dependency not given is null and the operations needing it fail.
    /// </summary>
    public class DeviceControlServiceHost : StartAwareServiceHostMgr<DeviceControlServiceImpl>
    {
        public DeviceControlServiceHost()
        {
        }

        public DeviceControlServiceHost(IServiceFactory<IDataAccessService> dataAccessServiceFactory, IObjectBroker objectBroker, IEventManager eventManager,
            IArchiveExporter archiveExporter, ISchedule logonSchedule, IUserPermissions userPermissions, IVirtualInputManager virtualInputManager, ISendManager sendManager)
        {
            DataAccessServiceFactory = dataAccessServiceFactory;
            ObjectBroker = objectBroker;
            EventManager = eventManager;
            ArchiveExporter = archiveExporter;
            LogonSchedule = logonSchedule;
            UserPermissions = userPermissions;
            VirtualInputManager = virtualInputManager;
            SendManager = sendManager;
        }

        /// <summary>
        /// Makes the data access service of the calling session (its user, user group and what that
        /// group may see and do).
        /// </summary>
        internal static IServiceFactory<IDataAccessService> DataAccessServiceFactory { get; private set; }

        internal static IObjectBroker ObjectBroker { get; private set; }

        internal static IEventManager EventManager { get; private set; }

        internal static IArchiveExporter ArchiveExporter { get; private set; }

        internal static ISchedule LogonSchedule { get; private set; }

        internal static IUserPermissions UserPermissions { get; private set; }

        internal static IVirtualInputManager VirtualInputManager { get; private set; }

        internal static ISendManager SendManager { get; private set; }
    }
}
