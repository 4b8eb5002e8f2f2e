namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Container for Logbook Entry Markers
    /// </summary>
    public class LogbookEventArchiveMarkerEntry : ArchiveMarkerEntry
    {
    }
}
