/*
 * Places its first child element, a preview, around the map location attached to this canvas. The
 * preview sits outside a circle of half the canvas width plus Distance, in the Azimuth direction.
 * If that spot does not fit inside the viewport, angles 5 degrees to either side are tried in
 * turn, and the first that fits is used. Placement reruns on changes to azimuth, distance, canvas
 * size, visibility or child size, and on every arrange pass. When no angle fits, the canvas
 * collapses itself.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public class PreviewCanvas : Canvas
    {
        /// <summary>
        /// AffectsArrange makes viewport changes reposition the preview through ArrangeOverride.
        /// </summary>
        public static readonly DependencyProperty ViewportStateProperty =
            Map.ViewportStateProperty.AddOwner(typeof (PreviewCanvas),
                new FrameworkPropertyMetadata { AffectsArrange = true });

        public static readonly DependencyProperty AzimuthProperty = DependencyProperty.Register(
            nameof(Azimuth), typeof (double), typeof (PreviewCanvas),
            new FrameworkPropertyMetadata(0.0, (o, e) => ((PreviewCanvas) o).ArrangeHost()));

        /// <summary>
        /// The distance is added to the radius, which is half the canvas width, to set the gap
        /// between the circle and the preview.
        /// </summary>
        public static readonly DependencyProperty DistanceProperty = DependencyProperty.Register(
            nameof(Distance), typeof (double), typeof (PreviewCanvas),
            new FrameworkPropertyMetadata(18.0, (o, e) => ((PreviewCanvas) o).ArrangeHost()));

        public PreviewCanvas()
        {
            IsVisibleChanged += OnIsVisibleChanged;
            SizeChanged += OnSizeChanged;
        }

        public double Azimuth
        {
            get { return (double) GetValue(AzimuthProperty); }
            set { SetValue(AzimuthProperty, value); }
        }

        public double Distance
        {
            get { return (double) GetValue(DistanceProperty); }
            set { SetValue(DistanceProperty, value); }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ArrangeHost();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ArrangeHost();
        }

        /// <summary>
        /// Each added child's SizeChanged is watched so the preview is re-placed when its own size
        /// changes. The handler is detached when the child is removed.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded,
            DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            var added = visualAdded as FrameworkElement;
            if (added != null)
            {
                added.SizeChanged += OnChildSizeChanged;
            }

            var removed = visualRemoved as FrameworkElement;
            if (removed != null)
            {
                removed.SizeChanged -= OnChildSizeChanged;
            }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            ArrangeHost();
            return base.ArrangeOverride(arrangeSize);
        }

        private void OnChildSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ArrangeHost();
        }

        private void ArrangeHost()
        {
            // After the canvas collapses itself, IsVisible is false and this method does nothing
            // until something else shows the canvas again.
            if (IsVisible)
            {
                var preview = Children.OfType<FrameworkElement>().FirstOrDefault();
                if (preview != null)
                {
                    Size availableSize = RenderSize;
                    Size size = preview.RenderSize;

                    double azimuth = Azimuth;
                    double radius = availableSize.Width / 2;
                    // Rect.Empty stays in place when there is no viewport state, which leads to
                    // the collapse below.
                    var position = Rect.Empty;
                    var viewportState = Map.GetViewportState(this);
                    if (viewportState != null)
                    {
                        position = FindBestLocation(viewportState, size, radius, azimuth);
                    }

                    if (!position.IsEmpty)
                    {
                        // Positions are relative to the canvas center, so half the canvas size is
                        // added to get canvas coordinates.
                        SetLeft(preview, position.X + availableSize.Width / 2);
                        SetTop(preview, position.Y + availableSize.Height / 2);
                    }
                    else
                    {
                        Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        private Rect FindBestLocation(ViewportState viewportState, Size previewSize, double radius, double azimuth)
        {
            // The viewport rectangle is shifted so the location's pixel is the origin, which is
            // the same frame as the preview rectangles.
            Point center = Transformations.GeoLocationToPixelCoordinates(MapPanel.GetLocation(this),
                viewportState);
            Rect bounds = new Rect(viewportState.RenderSize);
            bounds.Offset(-center.X, -center.Y);

            // Angles alternate between azimuth - 5i and azimuth + 5i for i from 0 to 35, covering
            // up to 175 degrees either way, and the closest fitting angle is returned. For
            // example, azimuth 90 tries 90, 90, 85, 95, 80, 100 and so on.
            for (int i = 0; i < 36; i++)
            {
                Rect preview = GetLocation(previewSize, radius, azimuth - 5 * i);
                if (bounds.Contains(preview))
                {
                    return preview;
                }

                preview = GetLocation(previewSize, radius, azimuth + 5 * i);
                if (bounds.Contains(preview))
                {
                    return preview;
                }
            }
            return Rect.Empty;
        }

        private Rect GetLocation(Size previewSize, double radius, double azimuth)
        {
            return PreviewPositionCalculator.GetPreviewRectangle(radius + Distance, previewSize.Width,
                previewSize.Height, azimuth);
        }
    }
}
