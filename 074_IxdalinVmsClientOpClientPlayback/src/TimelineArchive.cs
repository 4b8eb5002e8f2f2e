/*
 * Serves the timeline entries of one camera of a playback content. GetEntriesAsync asks the native
 * timeline service for the recordings between start and end under the native camera id on a pool
 * thread, turns each recording into entries through the entry factory, and appends the markers
 * held here that overlap the range. Markers can be added, and removed by type, from any thread
 * under a lock on the list, and every such change raises MarkerCount. The identity, name, source
 * type and playback control are read through the cameo content each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;
using INativeTimelineService = Ixdalin.Vms.Client.OpClient.VideoComp.Interface.ITimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// The timeline archive of a playback cameo content: its recordings come from the playback service under the
  /// content's native camera id, its markers are kept here.
  /// </summary>
  internal sealed class TimelineArchive : BindableBase, ITimelineArchive
  {
    private readonly IDibosArchiveCompatibleCameoContent cameoContent;
    private readonly uint nativeCameraId;
    private readonly INativeTimelineService bridge;
    private readonly ITimelineArchiveEntryFactory archiveEntryFactory;
    /// <summary>
    /// Guarded by locking the list itself, because GetEntriesAsync reads it on a pool thread.
    /// </summary>
    private readonly List<ArchiveMarkerEntry> markers = new List<ArchiveMarkerEntry>();
    private int sortKey;

    public TimelineArchive(IDibosArchiveCompatibleCameoContent cameoContent, uint nativeCameraId, INativeTimelineService bridge, ITimelineArchiveEntryFactory archiveEntryFactory)
    {
      this.cameoContent = cameoContent;
      this.nativeCameraId = nativeCameraId;
      this.bridge = bridge;
      this.archiveEntryFactory = archiveEntryFactory;
    }

    public InstanceId CameraId => cameoContent.Camera.InstanceId;

    public int SortKey
    {
      get => sortKey;
      set => SetProperty(ref sortKey, value);
    }

    public string DisplayName => cameoContent.DisplayName;

    public PlaybackSourceType SourceType => cameoContent.PlaybackSourceType;

    public object CameoContent => cameoContent;

    public IImagePlaybackControl ImagePlaybackControl => cameoContent.ImageDecoder;

    public int MarkerCount
    {
      get
      {
        lock (markers)
        {
          return markers.Count;
        }
      }
    }

    /// <summary>
    /// The recordings and markers overlapping the time range.
    /// </summary>
    public Task<IList<global::Ixdalin.Vms.Client.OpClient.Playback.TimelineService.ArchiveEntry>> GetEntriesAsync(DateTime startTime, TimeSpan span, int viewWidth)
    {
      var endTime = startTime + span;
      return Task.Run(() =>
      {
        // Runs off the caller's thread; one recording may expand into several entries through the
        // factory.
        var entries = bridge.GetArchiveEntries(nativeCameraId, startTime, endTime).SelectMany(archiveEntryFactory.CreateEntries).ToList();
        lock (markers)
        {
          // A marker overlaps when it begins before the end and ends at or after the start; for a
          // range from 10:00 to 10:05, a marker from 09:58 lasting 3 minutes (ending 10:01) is
          // taken, but one beginning at 10:05 is not.
          entries.AddRange(markers.Where(m => m.Begin < endTime && m.Begin + m.Span >= startTime));
        }

        return (IList<global::Ixdalin.Vms.Client.OpClient.Playback.TimelineService.ArchiveEntry>)entries;
      });
    }

    public void AddMarkers(IEnumerable<ArchiveMarkerEntry> newMarkers)
    {
      lock (markers)
      {
        markers.AddRange(newMarkers);
      }

      // Raised outside the lock, so handlers never run while the list is held.
      RaisePropertyChanged(nameof(MarkerCount));
    }

    public void RemoveMarkers<T>() where T : ArchiveMarkerEntry
    {
      lock (markers)
      {
        // Removes every marker of type T or of a type derived from it.
        markers.RemoveAll(m => m is T);
      }

      RaisePropertyChanged(nameof(MarkerCount));
    }
  }
}
