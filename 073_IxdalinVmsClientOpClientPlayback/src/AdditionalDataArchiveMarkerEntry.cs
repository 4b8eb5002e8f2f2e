namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService
{
    /// <summary>
    /// Marker Entry for additional Data
    /// </summary>
    public class AdditionalDataArchiveMarkerEntry : ArchiveMarkerEntry
    {
    }
}
