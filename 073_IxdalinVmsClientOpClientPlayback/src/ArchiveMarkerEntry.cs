namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Base entry for timeline markers
    /// </summary>
    public class ArchiveMarkerEntry : ArchiveEntry
    {
    }
}
