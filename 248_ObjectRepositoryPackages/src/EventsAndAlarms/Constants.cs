/*
 * Collects the package's default priorities, event timings and delimiter, together with two
 * helpers that convert between a duration in seconds and a DateTime offset from a fixed base
 * DateTime. CalculateDurationSecondsFrom is the inverse of CalculateAlarmDurationDateTimeFrom. It
 * rounds to whole seconds and clamps the result.
 */
using System;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    public class Constants
    {
        public const int DefaultEventStatePriority = 5;
        public const int DefaultPriority = 20;
        /// <summary>
        /// These two are static fields, not const or readonly, so any code can change them at run
        /// time and later readers see the new value.
        /// </summary>
        public static int DefaultPreAlarmDurationSeconds = 10;
        public static int DefaultPostAlarmDurationSeconds = 10;
        public const int DefaultMinimumEventTime = 500;
        public const int DefaultMinimumEventTimeForAdditionalDataEvents = 0;
        public const char DefaultDelimiter = ';';

        public const int MaximumAlarmDurationSeconds = 10800; // 3 hours

        public static readonly DateTime AlarmDurationMinimumDateTime = new DateTime(2010, 1, 1);

        /// <summary>
        /// Encodes a duration as the base DateTime plus that many seconds. For example, 90 gives
        /// the base plus 1 minute 30 seconds.
        /// </summary>
        public static DateTime CalculateAlarmDurationDateTimeFrom(int durationSeconds)
        {
            return AlarmDurationMinimumDateTime.AddSeconds(durationSeconds);
        }

        public static int CalculateDurationSecondsFrom(DateTime alarmDurationDateTime, out bool limitExceeded)
        {
            limitExceeded = false;
            var diff = alarmDurationDateTime.Subtract(AlarmDurationMinimumDateTime);
            // Adding 0.5 before the truncating cast rounds to the nearest second for non-negative
            // values: 89.6 becomes 90 and 89.4 becomes 89.
            int result = (int) (diff.TotalSeconds + 0.5);

            // 10800.4 seconds rounds to 10800 and passes unflagged. 10801 returns 10800 with
            // limitExceeded set to true.
            if (result > MaximumAlarmDurationSeconds)
            {
                limitExceeded = true;
                return MaximumAlarmDurationSeconds;
            }
            // A zero duration, including anything under half a second, returns 1. Negative
            // differences skip both checks and come back as they are.
            if (result == 0)
            {
                return 1;
            }
            return result;
        }
    }
}
