// Stand-in for System.Management.ManagementDateTimeConverter (see ManagementObjectSearcher.cs): converts between
// DateTime and the DMTF date-time strings WMI uses, "yyyyMMddHHmmss.ffffff" followed by the sign and the offset
// from UTC in minutes (e.g. "20240131120000.000000+060").
using System.Globalization;

namespace System.Management
{
    public sealed class ManagementDateTimeConverter
    {
        private ManagementDateTimeConverter()
        {
        }

        public static DateTime ToDateTime(string dmtfDate)
        {
            if (dmtfDate == null || dmtfDate.Length != 25 || (dmtfDate[21] != '+' && dmtfDate[21] != '-'))
            {
                throw new ArgumentOutOfRangeException(nameof(dmtfDate));
            }

            // Fields written as asterisks, which DMTF uses for unspecified values and the
            // framework's converter accepts, make ParseExact throw FormatException here.
            DateTime time = DateTime.ParseExact(dmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
            int offsetMinutes = int.Parse(dmtfDate.Substring(22), CultureInfo.InvariantCulture) * (dmtfDate[21] == '-' ? -1 : 1);
            return DateTime.SpecifyKind(time.AddMinutes(-offsetMinutes), DateTimeKind.Utc).ToLocalTime();
        }

        public static string ToDmtfDateTime(DateTime date)
        {
            DateTime local = date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
            int offsetMinutes = (int)TimeZoneInfo.Local.GetUtcOffset(local).TotalMinutes;
            return local.ToString("yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture)
                   + (offsetMinutes < 0 ? "-" : "+") + Math.Abs(offsetMinutes).ToString("000", CultureInfo.InvariantCulture);
        }
    }
}
