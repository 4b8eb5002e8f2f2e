/*
 * Holds the object brokers, the server identity and the operator client services that a client
 * script works with. The constructor sets each of them once in a readonly field. The class exposes
 * none of them and does no work beyond storing the references exactly as they are passed.
 */
using System;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.Vms.Client.OpClient.CameoSequences;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.ObjectStateTable;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.ScheduleManager;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;

namespace Ixdalin.Vms.Shared.SDK.SharedSDK
{
    /// <summary>
    /// The client API a client script is made with (one per server's script engine): the server's object broker and
    /// id and the operator client's services. No file calls its members.
    /// </summary>
    public class LocalClientApi
    {
        /// <summary>
        /// The local broker that goes with serverId, as opposed to multiSiteBroker below.
        /// </summary>
        private readonly IObjectBroker objectBroker;
        private readonly Guid serverId;
        private readonly IObjectBroker multiSiteBroker;
        private readonly ICentralServerManager centralServerManager;
        private readonly IObjectStateTable objectStateTable;
        private readonly IMultisiteConnectionMonitor connectionMonitor;
        private readonly ITimeZoneService timeZoneService;
        private readonly ICameoSequenceDiscoveryService cameoSequenceDiscoveryService;
        private readonly IDomeService domeService;
        private readonly IDateTimeProvider dateTimeProvider;
        private readonly IScheduleStateTransitionAccessor scheduleStateTransitionAccessor;
        private readonly IUserPermissions userPermissions;

        /// <summary>
        /// No argument is checked, so a null service is accepted and simply stays null.
        /// </summary>
        public LocalClientApi(IObjectBroker objectBroker, Guid serverId, IObjectBroker multiSiteBroker, ICentralServerManager centralServerManager, IObjectStateTable objectStateTable, IMultisiteConnectionMonitor connectionMonitor, ITimeZoneService timeZoneService, ICameoSequenceDiscoveryService cameoSequenceDiscoveryService, IDomeService domeService, IDateTimeProvider dateTimeProvider, IScheduleStateTransitionAccessor scheduleStateTransitionAccessor, IUserPermissions userPermissions)
        {
            this.objectBroker = objectBroker;
            // Guid is a value type, so the id is copied and can never be null.
            this.serverId = serverId;
            this.multiSiteBroker = multiSiteBroker;
            this.centralServerManager = centralServerManager;
            this.objectStateTable = objectStateTable;
            this.connectionMonitor = connectionMonitor;
            this.timeZoneService = timeZoneService;
            this.cameoSequenceDiscoveryService = cameoSequenceDiscoveryService;
            this.domeService = domeService;
            this.dateTimeProvider = dateTimeProvider;
            this.scheduleStateTransitionAccessor = scheduleStateTransitionAccessor;
            this.userPermissions = userPermissions;
        }
    }
}
