/*
 * Lays out map overlays. Each child with an attached Location is measured at its natural size and
 * centred on the pixel point that Transformations computes from the panel's viewport state. A
 * child without a location, or any child while no viewport state is set, is stretched over the
 * whole panel. Changing a child's Location or the viewport state runs the arrange pass again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// A panel that places each child centred on its geographic location in the inherited viewport state; a child
    /// without a location fills the panel.
    /// </summary>
    public class MapPanel : Panel
    {
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached(
            "Location", typeof(GeoLocation), typeof(MapPanel),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        static MapPanel()
        {
            // Owning the map's viewport state with AffectsArrange means every viewport change
            // re-positions the children, without a new measure pass.
            Map.ViewportStateProperty.AddOwner(typeof(MapPanel), new FrameworkPropertyMetadata { AffectsArrange = true });
        }

        public static GeoLocation GetLocation(DependencyObject element) => (GeoLocation)element.GetValue(LocationProperty);

        public static void SetLocation(DependencyObject element, GeoLocation value) => element.SetValue(LocationProperty, value);

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                // Located children get infinite space, so their DesiredSize is their own size
                // rather than one clipped to the panel.
                child.Measure(GetLocation(child) == null ? availableSize : new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var viewportState = Map.GetViewportState(this);
            foreach (UIElement child in InternalChildren)
            {
                var location = GetLocation(child);
                if (location == null || viewportState == null)
                {
                    child.Arrange(new Rect(finalSize));
                    continue;
                }
                var center = Transformations.GeoLocationToPixelCoordinates(location, viewportState);
                var size = child.DesiredSize;
                // Example: a pixel centre of (200, 150) and a desired size of 20×10 give a
                // rectangle whose top left is (190, 145).
                child.Arrange(new Rect(new Point(center.X - size.Width / 2, center.Y - size.Height / 2), size));
            }
            return finalSize;
        }
    }
}
