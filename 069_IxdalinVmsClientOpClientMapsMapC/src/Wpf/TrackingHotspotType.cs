namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>The role of a camera hotspot in the tracking workspace.</summary>
    public enum TrackingHotspotType
    {
        None,
    }
}
