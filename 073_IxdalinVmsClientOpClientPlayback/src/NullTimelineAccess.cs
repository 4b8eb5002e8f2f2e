using System;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Null object pattern for ITimelineAccess type
    /// </summary>
    public class NullTimelineAccess : ITimelineAccess
    {
        /// <summary>
        /// Returns always true for all timestamps.
        /// </summary>
        /// <param name="timeUtc"></param>
        /// <returns></returns>
        public bool Allowed(DateTime timeUtc)
        {
            // Every time is allowed, so no access limit applies.
            return true;
        }

        /// <summary>
        /// Returns the given timestamp always.
        /// </summary>
        /// <param name="timeUtc"></param>
        /// <returns></returns>
        public DateTime VerifyAccessTime(DateTime timeUtc)
        {
            // The time comes back unchanged, with no clamping and no check of its Kind.
            return timeUtc;
        }
    }
}
