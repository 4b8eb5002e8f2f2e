/*
 * Tests whether a geographic point lies inside a hotspot's view cone, meaning within ViewLength of
 * its location and within half the ViewAngle on either side of its Azimuth.
 */
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    public static class HotspotViewModelExtensions
    {
        public static bool Contains(this IHotspotViewModel hotspot, GeoLocation p)
        {
            if (hotspot.Location.GetDistanceTo(p) > hotspot.ViewLength)
            {
                return false;
            }

            var bearing = hotspot.Location.GetDegreeBearing(p);
            var minBearing = (hotspot.Azimuth - hotspot.ViewAngle / 2 + 360) % 360;
            var maxBearing = (hotspot.Azimuth + hotspot.ViewAngle / 2) % 360;
            // When the cone crosses north, the range wraps around: azimuth 350 with angle 40 gives
            // min 330 and max 10, so bearings of 330 and above or 10 and below match.
            if (minBearing < maxBearing)
            {
                return bearing <= maxBearing && bearing >= minBearing;
            }

            return bearing >= minBearing || bearing <= maxBearing;
        }
    }
}
