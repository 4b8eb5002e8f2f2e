using System.Collections.Generic;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// Makes the timeline's entries of an archive record.
  /// </summary>
  internal interface ITimelineArchiveEntryFactory
  {
    IEnumerable<ArchiveEntry> CreateEntries(Ixdalin.Vms.Client.OpClient.VideoComp.Interface.ArchiveEntry entry);
  }
}
