/*
 * Turns one recording archive entry, whose RecordingType is a set of bit flags, into zero, one or
 * two timeline entries. A video entry is yielded when a video flag matches and an audio entry when
 * an audio flag matches, and both share the entry's start time and duration. Because the entries
 * are yielded lazily, nothing is built until the caller enumerates.
 */
using System.Collections.Generic;
using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// Factory producing archive entries for timeline UI.
  /// </summary>
  internal class TimelineArchiveEntryFactory : ITimelineArchiveEntryFactory
  {
    /// <inheritdoc />
    public IEnumerable<ArchiveEntry> CreateEntries(Ixdalin.Vms.Client.OpClient.VideoComp.Interface.ArchiveEntry entry)
    {
      // The Protected and Restricted flags are copied onto the video entry only; the audio entry
      // carries neither.
      var videoType = GetArchiveVideoEntryType(entry.RecordingType);
      if (videoType != ArchiveVideoEntryType.None)
      {
        yield return new ArchiveVideoEntry
        {
          Begin = entry.StartTime,
          Span = entry.Duration,
          Type = videoType,
          IsProtected = (entry.RecordingType & ArchiveEntryType.Protected) != 0,
          IsRestricted = (entry.RecordingType & ArchiveEntryType.Restricted) != 0,
        };
      }

      var audioType = GetArchiveAudioEntryType(entry.RecordingType);
      if (audioType != ArchiveAudioEntryType.None)
      {
        yield return new ArchiveAudioEntry
        {
          Begin = entry.StartTime,
          Span = entry.Duration,
          Type = audioType,
        };
      }
    }

    /// <summary>
    /// Flags are tested in a fixed priority order and the first match wins. For example, a value
    /// with both AlarmActiveState and SchedRecordNormal set gives Alarm.
    /// </summary>
    private ArchiveVideoEntryType GetArchiveVideoEntryType(ArchiveEntryType t)
    {
      // If the alarm is an alarm recording state, holds an alarm record entry
      if ((t & ArchiveEntryType.AlarmActiveState) != 0)
      {
        return ArchiveVideoEntryType.Alarm;
      }

      if ((t & ArchiveEntryType.SchedRecordNormal) != 0)
      {
        return ArchiveVideoEntryType.ScheduledNormal;
      }

      if ((t & ArchiveEntryType.SchedRecordEvent) != 0)
      {
        return ArchiveVideoEntryType.ScheduledEvent;
      }

      if ((t & ArchiveEntryType.SchedRecordAlarm) != 0)
      {
        return ArchiveVideoEntryType.ScheduledAlarm;
      }

      if ((t & ArchiveEntryType.SchedRecordAdhoc) != 0)
      {
        return ArchiveVideoEntryType.ScheduledAdhoc;
      }

      // Normal recording. Check whether it is interlaced or progressive.
      if ((t & (ArchiveEntryType.ProgVideoDigital | ArchiveEntryType.InterlVideoDigital)) != 0)
      {
        return ArchiveVideoEntryType.Normal;
      }

      // When none of these flags is set, CreateEntries yields no video entry.
      return ArchiveVideoEntryType.None;
    }

    private ArchiveAudioEntryType GetArchiveAudioEntryType(ArchiveEntryType t)
    {
      // Digital audio takes precedence, so a value with both DigAudio and AnaAudio set gives
      // DigitalAudio.
      if ((t & ArchiveEntryType.DigAudio) != 0)
      {
        return ArchiveAudioEntryType.DigitalAudio;
      }

      if ((t & ArchiveEntryType.AnaAudio) != 0)
      {
        return ArchiveAudioEntryType.AnalogAudio;
      }

      // None means CreateEntries yields no audio entry.
      return ArchiveAudioEntryType.None;
    }
  }
}
