namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Marker for additional VCA Data
    /// </summary>
    public class VcaArchiveMarkerEntry : ArchiveMarkerEntry
    {
    }
}
