using System;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Container for archive entry
    /// </summary>
    public abstract class ArchiveEntry
    {
        /// <summary>
        /// Begin date of the archive entry in UTC
        /// </summary>
        public DateTime Begin { get; set; }

        /// <summary>
        /// Span of the archive entry
        /// </summary>
        public TimeSpan Span { get; set; }
    }
}
