using System;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Defines archive audio entry type
    /// </summary>
    public enum ArchiveAudioEntryType
    {
        /// <summary>
        /// None is the zero value, so a new ArchiveAudioEntry reports None until Type is set.
        /// </summary>
        None,
        Normal,
        Loss,
        DigitalAudio,
        AnalogAudio
    }

    /// <summary>
    /// Container for archive audio entry
    /// </summary>
    public class ArchiveAudioEntry : ArchiveEntry
    {
        /// <summary>
        /// Archive audio entry type
        /// </summary>
        public ArchiveAudioEntryType Type { get; set; }
    }
}
