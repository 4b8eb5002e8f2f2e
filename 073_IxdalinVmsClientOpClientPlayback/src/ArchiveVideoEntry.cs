using System;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Defines archive video entry type
    /// </summary>
    public enum ArchiveVideoEntryType
    {
        /// <summary>
        /// None is the zero value, so a new ArchiveVideoEntry reports None, with IsProtected and
        /// IsRestricted false, until these are set.
        /// </summary>
        None,

        Normal,

        PreAlarm,

        Alarm,

        PreMotion,

        Motion,

        Loss,

        ScheduledNormal,

        ScheduledEvent,

        ScheduledAlarm,

        ScheduledAdhoc
    }

    /// <summary>
    /// Container for archive video entry
    /// </summary>
    public class ArchiveVideoEntry : ArchiveEntry
    {
        /// <summary>
        /// Archive video entry type
        /// </summary>
        public ArchiveVideoEntryType Type { get; set; }

        /// <summary>
        /// Defines if the recording is protected
        /// </summary>
        public bool IsProtected { get; set; }

        /// <summary>
        /// Defines if the recording is restricted
        /// </summary>
        public bool IsRestricted { get; set; }
    }
}
