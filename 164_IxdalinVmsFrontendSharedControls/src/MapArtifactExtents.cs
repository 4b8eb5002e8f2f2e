/*
 * Derives the on-screen sizes of map markers from a few base radii in device-independent units.
 * The static constructor computes every value once. Each negative Thickness equals its radius, so
 * an element of that diameter placed at a point is centred on it.
 */
using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl {
    public static class MapArtifactExtents {
        static MapArtifactExtents() {
            double hotspotRadius = 19;
            double selectionOutlineThickness = 2;
            double iconRadius = 16;
            // With a 2-unit outline, the offset is 1, so the outer radius is 20, the outer
            // diameter 40, and its margin -20.
            double selectionOffset = selectionOutlineThickness / 2;
            double outerRadius = hotspotRadius + selectionOffset;

            HotspotDiameter = hotspotRadius * 2;
            HotspotDiameterMargin = new Thickness(-hotspotRadius);
            HotspotIconDiameter = iconRadius * 2;
            HotspotOuterDiameter = outerRadius * 2;
            HotspotOuterDiameterMargin = new Thickness(-outerRadius);
            ClusterDiameter = HotspotOuterDiameter;
            ClusterDiameterMargin = HotspotOuterDiameterMargin;
            // Gives a diameter of 40 but a margin of -21, so tracking hotspots are offset by one
            // unit more than half their size.
            TrackingHotspotDiameter = (hotspotRadius + 1) * 2;
            TrackingHotspotDiameterMargin = new Thickness(-(hotspotRadius + 2));
            HotspotSelectionThickness = new Thickness(selectionOutlineThickness);
            // These work out to a view cone minimum length of 40, an azimuth offset of 19 and a
            // cluster distance radius of 16.
            HotspotViewConeMinLength = outerRadius + 20;
            HotspotViewConeAzimuthOffset = outerRadius - 1;
            ClusterDistanceRadius = hotspotRadius - 3;
        }

        public static double HotspotDiameter { get; }

        public static Thickness HotspotDiameterMargin { get; }

        public static double HotspotOuterDiameter { get; }

        public static Thickness HotspotOuterDiameterMargin { get; }

        public static double HotspotIconDiameter { get; }

        public static Thickness HotspotSelectionThickness { get; }

        public static double HotspotViewConeMinLength { get; }

        public static double HotspotViewConeAzimuthOffset { get; }

        public static double ClusterDiameter { get; }

        public static Thickness ClusterDiameterMargin { get; }

        public static double ClusterDistanceRadius { get; }

        public static double TrackingHotspotDiameter { get; }

        public static Thickness TrackingHotspotDiameterMargin { get; }
    }
}
