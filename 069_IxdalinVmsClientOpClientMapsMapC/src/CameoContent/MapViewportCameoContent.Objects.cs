using System.Drawing;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.CameoContent
{
    internal partial class MapViewportCameoContent
    {
        /// <summary>
        /// The id of the object of type T linked to the hotspot at the screen point; false when the point is over no
        /// such hotspot.
        /// </summary>
        private bool TryGetObjectAtPosition<T>(Point location, out InstanceId objectId) where T : class
        {
            var point = Control.PointToClient(location);
            var hotspot = HotspotHitTest.GetHotspotViewModel(point.X, point.Y, GetMapViewportControl(this));
            var linkedObject = hotspot?.Displayable.Extract<T>();
            objectId = (linkedObject as IDisplayable)?.InstanceId ?? InstanceId.Empty;
            return linkedObject != null;
        }
    }
}
