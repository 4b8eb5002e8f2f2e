using System.Drawing;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    /// <summary>
    /// A map viewport shown in a pane: tells the object (displayable) of the hotspot at a screen point.
    /// </summary>
    public interface IMapViewportCameoContent
    {
        object GetHotspotLinkedObject(Point point);
    }
}
