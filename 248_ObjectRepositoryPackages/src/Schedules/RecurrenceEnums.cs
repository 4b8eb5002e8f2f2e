namespace ObjectRepository.Packages.Schedules
{
    /// <summary>
    /// How often a schedule recurrence repeats. Stored as Int32 in ScheduleRecurrenceDataItem.
    /// </summary>
    public enum RecurrencePattern
    {
        Day,
        Daily = Day,
        Week,
        Month,
        Year
    }

    /// <summary>
    /// Ordinal of the weekday in a monthly or yearly recurrence ("first Monday", "last Friday").
    /// None means the recurrence uses a fixed day instead.
    /// </summary>
    public enum RepeatDayCount
    {
        None,
        First,
        Second,
        Third,
        Fourth,
        Last
    }

    /// <summary>
    /// Weekday of a monthly or yearly recurrence. None (also named No) means no weekday was
    /// stored; the V3 upgrade turns it into Monday.
    /// </summary>
    public enum WeekdayIndex
    {
        None,
        No = None,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }
}
