using System;
using System.Linq;

namespace Ixdalin.HostApplication.Api.Time
{
    /// <summary>
    /// Time zone conversions.
    /// </summary>
    public static class TimeZoneUtil
    {
        /// <summary>The zone's offset from UTC as a short name, e.g. "UTC+01:00" (the reports' date header).</summary>
        public static string BuildTimeZoneSystematicalShortName(TimeZoneInfo timeZone)
        {
            TimeSpan offset = timeZone.BaseUtcOffset;
            return "UTC" + (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm");
        }

        /// <summary>
        /// The UTC time of a wall-clock time of the given zone (its kind is ignored). A time skipped at the change to
        /// daylight saving time, which has no UTC time, is taken as the time that much later.
        /// </summary>
        public static DateTime SafeConvertTimeToUtc(DateTime dateTime, TimeZoneInfo timeZone)
        {
            var time = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
            if (timeZone.IsInvalidTime(time))
            {
                var rule = timeZone.GetAdjustmentRules().FirstOrDefault(r => r.DateStart <= time && time <= r.DateEnd);
                time += rule?.DaylightDelta ?? TimeSpan.FromHours(1);
            }

            return TimeZoneInfo.ConvertTimeToUtc(time, timeZone);
        }
    }
}
