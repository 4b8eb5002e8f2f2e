/*
 * Bundles the services a report generator reads into one object passed to
 * IReportGenerator.Generate. ReportManager builds one for each generator call, with every value
 * set once in the constructor and only readable afterward.
 */
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.UserAccessManagement.Reporting;
using Ixdalin.Vms.Core;
using ObjectRepository;

namespace Ixdalin.Vms.Config.Reporting
{
    internal class ReportParameters
    {
        #region Constructors

        public ReportParameters(
            IObjectBroker currentBroker,
            IObjectBroker latestBroker,
            IEventManager eventManager,
            IReportProgressNotifier reportProgressNotifier,
            IUserReportingDataProvider userReportingDataProvider,
            IServerInformationClient serverInformationClient)
        {
            this.CurrentBroker = currentBroker;
            this.LatestBroker = latestBroker;
            this.EventManager = eventManager;
            this.ReportProgressNotifier = reportProgressNotifier;
            this.UserReportingDataProvider = userReportingDataProvider;
            this.ServerInformationClient = serverInformationClient;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The long-lived broker injected into ReportManager; header data such as the location name
        /// is also read from it.
        /// </summary>
        public IObjectBroker CurrentBroker { get; private set; }

        /// <summary>
        /// A temporary broker created for one GenerateReports run with an open transaction. It is
        /// disposed when the run ends, so generators must not keep a reference to it.
        /// </summary>
        public IObjectBroker LatestBroker { get; private set; }

        public IEventManager EventManager { get; private set; }

        /// <summary>
        /// Passed through unchanged from the caller of GenerateReports; nothing here checks it for
        /// null.
        /// </summary>
        public IReportProgressNotifier ReportProgressNotifier { get; private set; }

        public IUserReportingDataProvider UserReportingDataProvider { get; private set; }

        public IServerInformationClient ServerInformationClient { get; private set; }

        #endregion
    }
}
