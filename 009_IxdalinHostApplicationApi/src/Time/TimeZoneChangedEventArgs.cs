/*
 * Carries the newly selected time zone to the handlers of a selection change; it is set once in
 * the constructor.
 */
using System;

namespace Ixdalin.HostApplication.Api.Time
{
    public class TimeZoneChangedEventArgs : EventArgs
    {
        public TimeZoneChangedEventArgs(TimeZoneInfo currentTimeZone)
        {
            CurrentTimeZone = currentTimeZone;
        }

        /// <summary>The time zone selected now.</summary>
        public TimeZoneInfo CurrentTimeZone { get; }
    }
}
