/*
 * Converts between DateTime values and the numeric time values that TimeUtility works with.
 */
using System;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    public static class TimeConversion
    {
        public static ulong ConvertToDibosTimeUtc(DateTime dateTimeUtc)
        {
            return (ulong)TimeUtility.GetDibosTime(dateTimeUtc);
        }

        public static DateTime ConvertToDateTimeUtc(long dibosTime)
        {
            // The ticks stay the same and only the kind is set to Utc, so the result is treated as
            // UTC.
            return new DateTime(TimeUtility.GetDateTime(dibosTime).Ticks, DateTimeKind.Utc);
        }
    }
}
