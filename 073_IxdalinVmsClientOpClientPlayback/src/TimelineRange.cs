/*
 * Holds an immutable UTC time range that compares by value, so two instances with the same start
 * and end are equal and hash alike. Every constructor chains into the two-time one, which rejects
 * any value whose Kind is not UTC.
 */
using System;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// A time range with start and end time in UTC
    /// </summary>
    public sealed class TimelineRange
    {
        public DateTime StartTimeUtc { get; }

        public DateTime EndTimeUtc { get; }

        public TimeSpan Span => EndTimeUtc - StartTimeUtc;

        /// <summary>
        /// Only the Kind is checked, so an end before the start is accepted and gives a negative
        /// Span.
        /// </summary>
        public TimelineRange(DateTime startTimeUtc, DateTime endTimeUtc)
        {
            if (startTimeUtc.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Value must be of kind UTC", nameof(startTimeUtc));
            }
            if (endTimeUtc.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("Value be of kind UTC", nameof(endTimeUtc));
            }
            StartTimeUtc = startTimeUtc;
            EndTimeUtc = endTimeUtc;
        }

        /// <summary>
        /// End is start plus span, e.g. 10:00 UTC plus 30 minutes gives 10:30 UTC.
        /// </summary>
        public TimelineRange(DateTime startTimeUtc, TimeSpan span) :
            this(startTimeUtc, startTimeUtc + span)
        {
        }

        /// <summary>
        /// Builds a zero-length range whose start and end are the same instant.
        /// </summary>
        public TimelineRange(DateTime startTimeUtc) :
            this(startTimeUtc, TimeSpan.Zero)
        {
        }

        public override bool Equals(object obj)
        {
            return obj is TimelineRange range &&
                   StartTimeUtc == range.StartTimeUtc &&
                   EndTimeUtc == range.EndTimeUtc;
        }

        public override int GetHashCode()
        {
            // Folds both times into the hash so it agrees with Equals.
            int hashCode = -834359889;
            hashCode = unchecked(hashCode * -1521134295 + StartTimeUtc.GetHashCode());
            hashCode = unchecked(hashCode * -1521134295 + EndTimeUtc.GetHashCode());
            return hashCode;
        }
    }
}
