/*
 * Builds the logbook line that is written when a camera's recordings in a time range are protected
 * or unprotected.
 */
namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers
{
    using System;
    using System.Globalization;
    using Ixdalin.Vms.Shared.Export;

    /// <summary>
    /// The logbook texts of the device control service.
    /// </summary>
    internal static class LogbookStringsProvider
    {
        internal static string GetMessageForProtectOrUnprotectRecordings(bool isProtectCase, Guid cameraId, string cameraName, DateTimeRangeUtc dateTimeRangeUtc)
        {
            // The invariant culture and the "u" format keep the text identical on every server.
            // The "u" format does not convert to UTC, so the range values must already be UTC.
            return string.Format(CultureInfo.InvariantCulture, "Recordings of camera '{0}' ({1}) from {2:u} to {3:u} (UTC) have been {4}.",
                cameraName, cameraId, dateTimeRangeUtc.StartTimeUtc, dateTimeRangeUtc.EndTimeUtc, isProtectCase ? "protected" : "unprotected");
        }
    }
}
