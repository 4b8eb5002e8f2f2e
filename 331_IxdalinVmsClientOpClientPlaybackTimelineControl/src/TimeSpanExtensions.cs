using System;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineControl
{
    /// <summary>
    /// Time span arithmetic of the timeline.
    /// </summary>
    public static class TimeSpanExtensions
    {
        /// <summary>The span times the factor (in ticks, rounded).</summary>
        public static TimeSpan MultiplyBy(this TimeSpan span, double factor)
        {
            return TimeSpan.FromTicks((long)Math.Round(span.Ticks * factor));
        }
    }
}
