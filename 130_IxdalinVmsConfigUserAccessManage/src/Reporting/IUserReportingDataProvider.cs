/*
 * Declares the report-side view of a user group's permissions: a session opened as an IDisposable,
 * and three retrieval methods returning decoder records, device records and, per event type,
 * events-and-alarms records.
 */
using System;
using System.Collections.Generic;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Reporting
{
    /// <summary>A user group's permissions as report records (UserReportingDataProvider; read by the reporting part).</summary>
    public interface IUserReportingDataProvider
    {
        /// <summary>
        /// Returned as IDisposable, so callers can scope their retrievals in a using block.
        /// </summary>
        IDisposable OpenSession();

        IEnumerable<DecoderPermissionsReportingDto> RetrieveDecoderPermissionsReportingData(UserGroupBaseDataObject userGroupBaseDataObject);

        IEnumerable<DevicePermissionsReportingDto> RetrieveDevicePermissionsReportingData(UserGroupBaseDataObject userGroupBaseDataObject);

        IEnumerable<EventsAlarmsPermissionsReportingDto> RetrieveEventsAlarmsReportingData(UserGroupBaseDataObject userGroupBaseDataObject, EventTypeDataObject eventTypeDataObject);
    }
}
