using System;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// ITimelineAccess is the interface to access timeline constraints
    /// e.g. constraints based on user privileges
    /// </summary>
    public interface ITimelineAccess
    {
        /// <summary>
        /// Returns if the given time is allowed to access
        /// </summary>
        /// <param name="timeUtc"></param>
        /// <returns></returns>
        bool Allowed(DateTime timeUtc);

        /// <summary>
        /// Verifies the given time and returns a valid time to access 
        /// </summary>
        /// <param name="timeUtc"></param>
        /// <returns></returns>
        DateTime VerifyAccessTime(DateTime timeUtc);
    }
}
