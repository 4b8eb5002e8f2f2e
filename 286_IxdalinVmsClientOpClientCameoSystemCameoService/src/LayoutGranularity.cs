namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    /// <summary>
    /// One tile layout size a monitor allows (handed out by ILayoutGranularityFactory); no member of it is read
    /// anywhere yet.
    /// </summary>
    public class LayoutGranularity
    {
    }
}
