/*
 * Lists the available configuration reports and runs them. Each entry in the static Reports list
 * becomes a menu command, and an entry found by name through GetReportInfo is passed to
 * GenerateReports. That method creates a temporary broker, begins a transaction on it, and runs
 * the entry's generators in order against the same current and temporary brokers. Every result
 * then gets header rows for location, time, login and product version. One ReportData is returned
 * per generator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.Utilities;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Config.Reporting.MenuCommands;
using Ixdalin.Vms.Config.Reporting.ReportGeneration;
using Ixdalin.Vms.Config.Reporting.Resources;
using Ixdalin.Vms.Config.UserAccessManagement.Reporting;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.Trees;

namespace Ixdalin.Vms.Config.Reporting
{
    internal class ReportManager
    {
        /// <summary>
        /// MenuCommand values are the lookup keys for GetReportInfo, and the titles come from
        /// Resource once, when the type is initialized. The last entry groups four generators under
        /// one command, so that command yields four reports.
        /// </summary>
        private static readonly List<ReportInfo> Reports = new List<ReportInfo>
        {
            new ReportInfo(new ConfiguredUser(), "EnabledUserReports", Resource.ConfiguredUsersTitle),
            new ReportInfo(new Groups(), "GroupReports", Resource.GroupsDialogTitle),
            new ReportInfo(new RecordingSchedules(), "RecordingScheduleReports", Resource.SchedulesRecordingsDialogTitle),
            new ReportInfo(new ScheduledRecordingSettings(), "ScheduledRecordingSettingReports", Resource.ScheduledRecordingSettingsDialogTitle),
            new ReportInfo(new TaskSchedules(), "TaskScheduleReports", Resource.SchedulesTasksDialogTitle),
            new ReportInfo(new CameraRecordingSettings(), "CameraRecordingSettingReports", Resource.CameraRecordingSettingsDialogTitle),
            new ReportInfo(new RecordingQualities(), "RecordingQualityReports", Resource.RecordingQualitiesDialogTitle),
            new ReportInfo(new Events(), "EventReports", Resource.EventsDialogTitle),
            new ReportInfo(new CompoundEvents(), "CompoundEventReports", Resource.CompoundEventsDialogTitle),
            new ReportInfo(new Alarms(), "AlarmReports", Resource.AlarmsDialogTitle),
            new ReportInfo(new OpClientPermissions(), "OpClientPermissionReports", Resource.OpClientPermissionsDialogTitle),
            new ReportInfo(new ConfigurationPermissions(), "ConfigClientPermissionReports", Resource.ConfigClientPermissionsReportTitle),
            new ReportInfo(new UserGroupPermissions(), "UserGroupPermissionsReports", Resource.UserGroupPermissionsDialogTitle),
            new ReportInfo(new SecuritySettings(), "SecuritySettingsReports", Resource.SecuritySettingsDialogTitle),
            new ReportInfo(new BypassedDevices(), "BypassedDevices", Resource.BypassedDevicesDialogTitle),
            new ReportInfo(new IReportGenerator[]
            {
                new DevicePermissions(),
                new EventsAndAlarmsPermissions(),
                new ControlPriorities(),
                new DecoderPermissions()
            }, "DevicePermissionReports", Resource.DevicePermissionsDialogTitle),
        };

        private readonly IUserAuthenticationService userAuthenticationService;
        private readonly IEventManager eventManager;
        private readonly IObjectBroker currentBroker;
        /// <summary>
        /// Called once per GenerateReports run; the broker it returns is owned here and disposed
        /// when the run ends.
        /// </summary>
        private readonly Func<IObjectBroker> temporaryLatestBrokerCreator;
        private readonly IUserReportingDataProvider userReportingDataProvider;
        private readonly IServerInformationClient serverInformationClient;

        public ReportManager(IUserAuthenticationService userAuthenticationService, IEventManager eventManager, IObjectBroker currentBroker, Func<IObjectBroker> temporaryLatestBrokerCreator, IUserReportingDataProvider userReportingDataProvider, IServerInformationClient serverInformationClient)
        {
            this.userAuthenticationService = userAuthenticationService;
            this.eventManager = eventManager;
            this.currentBroker = currentBroker;
            this.temporaryLatestBrokerCreator = temporaryLatestBrokerCreator;
            this.userReportingDataProvider = userReportingDataProvider;
            this.serverInformationClient = serverInformationClient;
        }

        public IEnumerable<ICommand> GetReportingCommands()
        {
            // Select is lazy, so each enumeration creates new ConfigClientCommand objects that all
            // point back to this manager.
            return Reports.Select(reportInfo => new ConfigClientCommand(reportInfo, this));
        }

        public List<ReportData> GenerateReports(ReportInfo reportInfo, IReportProgressNotifier reportProgressNotifier)
        {
            if (reportInfo == null)
            {
                throw new ArgumentNullException("reportInfo");
            }

            List<ReportData> reportDatas = new List<ReportData>();

            // The transaction scope at the next step is disposed before this broker, and both are
            // disposed even when a generator throws, in which case no partial list is returned.
            using (IObjectBroker latestBroker = temporaryLatestBrokerCreator())
            {
                using (latestBroker.Transaction.Begin())
                {
                    foreach (IReportGenerator generator in reportInfo.Generators)
                    {
                        // A new parameter object is built for each generator, but all of them
                        // share the same brokers and the same open transaction.
                        ReportParameters parameters = new ReportParameters(currentBroker, latestBroker, eventManager, reportProgressNotifier, userReportingDataProvider, serverInformationClient);
                        ReportData data = generator.Generate(parameters);
                        // The header is assigned after Generate, so it replaces any Header a
                        // generator set itself.
                        GenerateHeader(data);
                        reportDatas.Add(data);
                    }
                }
            }

            return reportDatas;
        }

        /// <summary>
        /// Returns null when no entry matches; names are compared with case-sensitive string
        /// equality.
        /// </summary>
        public static ReportInfo GetReportInfo(string commandName)
        {
            return Reports.FirstOrDefault(r => r.MenuCommand == commandName);
        }

        private void GenerateHeader(ReportData result)
        {
            // A missing logical tree root leaves the location value empty instead of failing.
            LogicalTreeNode logicalTreeRoot = TreePackage.LogicalTreeRoot(currentBroker);

            result.Header = new List<IEnumerable<string>>
            {
                new[] {Resource.LocationName, logicalTreeRoot != null ? logicalTreeRoot.DisplayName : string.Empty},
                new[] {Resource.Date, string.Format(CultureInfo.CurrentCulture, "{0:G} ( {1} )", DateTime.Now, TimeZoneUtil.BuildTimeZoneSystematicalShortName(TimeUtil.GetCurrentSystemTimeZone()))}
            };

            // With no authentication context the login row is written with an empty name.
            Hashtable userContext = userAuthenticationService.GetAuthenticationContext();
            string loginName = string.Empty;

            if (userContext != null)
            {
                object dualUser2UserNameObj = userContext["DualUser2UserName"];
                // Expects a non-null LoginName entry whenever a context is returned, since
                // ToString is called on it directly.
                loginName = userContext["LoginName"].ToString();
                if (dualUser2UserNameObj != null)
                {
                    // For a second user in a dual login, the names are joined, e.g. "op1" and
                    // "op2" give "op1, op2".
                    loginName = loginName + ", " + dualUser2UserNameObj;
                }
            }

            // Header rows always end up in this order: location, date, login, product version.
            result.Header.Add(new[] {Resource.LoginName, loginName});
            result.Header.Add(new[] { Resource.ProductVersionName, ReportingHelper.GetProductVersionString() });
        }
    }
}
