namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The holiday calendar the schedules' holiday entries (ScheduledHolidayDataItem.HolidayIndex) refer to, written
    /// from its caller (122's schedule reports). No file holds the calendar's holidays, so no index names a holiday
    /// and the reports print the entry's index.
    /// </summary>
    public class HolidayManager
    {
        private static readonly HolidayManager Instance = new HolidayManager();

        public static HolidayManager GetInstance()
        {
            return Instance;
        }

        /// <summary>The holiday of the index in the year, or null when the calendar holds none.</summary>
        public Holiday GetHoliday(int index, int year)
        {
            return null;
        }
    }

    /// <summary>A holiday of the calendar in one year.</summary>
    public class Holiday
    {
        public string DisplayName { get; set; }
    }
}
