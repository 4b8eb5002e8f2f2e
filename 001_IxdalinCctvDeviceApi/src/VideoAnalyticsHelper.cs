using System;

namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Helper methods for video analytics.
    /// </summary>
    public static class VideoAnalyticsHelper
    {
        /// <summary>
        /// Compares two application identifiers case-insensitively.
        /// </summary>
        /// <param name="applicationId1">First application identifier</param>
        /// <param name="applicationId2">Second application identifier</param>
        /// <returns>True if both identifiers match</returns>
        public static bool ApplicationIdsMatch(string applicationId1, string applicationId2)
        {
            // Case is ignored under invariant culture rules. Two null ids match, but a null id and
            // an empty id do not.
            return string.Equals(applicationId1, applicationId2, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
