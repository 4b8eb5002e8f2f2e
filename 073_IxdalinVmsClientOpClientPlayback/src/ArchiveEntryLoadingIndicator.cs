namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Entry for Archive Indicator
    /// </summary>
    public class ArchiveEntryLoadingIndicator : ArchiveEntry
    {
    }
}
