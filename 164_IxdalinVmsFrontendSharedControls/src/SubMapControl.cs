/*
 * Places one map element, such as an image, on a map at a geographic Location with a size in
 * meters and an Azimuth, and lets the user move, resize, rotate and remove it through thumbs drawn
 * around it. Every change to the viewport or placement properties calls Update, which resets the
 * element's rotation and invalidates measure. MeasureOverride then hides the element or thumbs
 * when they are too small, and ArrangeOverride positions them from one ArrangementInfo computed
 * from the current ViewportState. Thumb drags arrive through a class-level DragDelta handler that
 * passes the mouse position to the thumb's drag action. Those actions write Location, Azimuth and
 * the sizes back, which runs the same update path.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public class SubMapControl : ContentControl
    {
        /// <summary>
        /// Holds the map element first and the thumbs after it. This order is the visual order
        /// returned by GetVisualChild, so the thumbs draw above the element.
        /// </summary>
        private readonly VisualCollection children;
        private UIElement mapElement;

        /// <summary>
        /// Shares the property identity of Map's ViewportState, so the same property can be set on
        /// this control. Any change recomputes the rotation and the layout.
        /// </summary>
        public static readonly DependencyProperty ViewportStateProperty = Map.ViewportStateProperty.AddOwner(
            typeof(SubMapControl),
            new FrameworkPropertyMetadata(
                null,
                (s, e) =>
                {
                    var control = (SubMapControl)s;
                    control.Update();
                }));

        /// <summary>
        /// Degrees clockwise relative to the map; the on-screen angle is this value plus
        /// ViewportRotation. The binding is two-way by default, so rotate drags flow back to a
        /// bound source.
        /// </summary>
        public static readonly DependencyProperty AzimuthProperty = DependencyProperty.Register(
            nameof(Azimuth),
            typeof(double),
            typeof(SubMapControl),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (s, e) =>
                {
                    var control = (SubMapControl)s;
                    control.Update();
                }));

        /// <summary>
        /// Real-world width, converted to pixels at Location's latitude by GetSizeInPixels. Resize
        /// drags write it back through the two-way default.
        /// </summary>
        public static readonly DependencyProperty WidthInMetersProperty = DependencyProperty.Register(
            nameof(WidthInMeters),
            typeof(double),
            typeof(SubMapControl),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (s, e) =>
                {
                    var control = (SubMapControl)s;
                    control.Update();
                }));

        /// <summary>
        /// Vertical counterpart of WidthInMeters, converted and written back the same way.
        /// </summary>
        public static readonly DependencyProperty HeightInMetersProperty = DependencyProperty.Register(
            nameof(HeightInMeters),
            typeof(double),
            typeof(SubMapControl),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (s, e) =>
                {
                    var control = (SubMapControl)s;
                    control.Update();
                }));

        /// <summary>
        /// Geographic center of the element, replaced by move and resize drags. While it is null,
        /// MetersToPixels returns 0, so the pixel size is zero.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register(
            nameof(Location),
            typeof(GeoLocation),
            typeof(SubMapControl),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (s, e) =>
                {
                    var control = (SubMapControl)s;
                    control.Update();
                }));

        /// <summary>
        /// Invoked with a null parameter by the remove button; nothing happens when it is unset.
        /// </summary>
        public static readonly DependencyProperty RemoveCommandProperty = DependencyProperty.Register(
            nameof(RemoveCommand),
            typeof(ICommand),
            typeof(SubMapControl),
            new FrameworkPropertyMetadata());

        public ViewportState ViewportState
        {
            get => (ViewportState)GetValue(ViewportStateProperty);
            set => SetValue(ViewportStateProperty, value);
        }

        public double Azimuth
        {
            get => (double)GetValue(AzimuthProperty);
            set => SetValue(AzimuthProperty, value);
        }

        public double WidthInMeters
        {
            get => (double)GetValue(WidthInMetersProperty);
            set => SetValue(WidthInMetersProperty, value);
        }

        public double HeightInMeters
        {
            get => (double)GetValue(HeightInMetersProperty);
            set => SetValue(HeightInMetersProperty, value);
        }

        public GeoLocation Location
        {
            get => (GeoLocation)GetValue(LocationProperty);
            set => SetValue(LocationProperty, value);
        }

        public ICommand RemoveCommand
        {
            get => (ICommand)GetValue(RemoveCommandProperty);
            set => SetValue(RemoveCommandProperty, value);
        }

        /// <summary>
        /// The thumb styles are read only when MapElement is assigned. A null style skips that
        /// thumb, and a style set afterwards adds no thumb until MapElement is set again.
        /// </summary>
        public Style ResizeThumbStyle { get; set; }
        public Style MoveThumbStyle { get; set; }
        public Style RotateThumbStyle { get; set; }
        public Style RemoveThumbStyle { get; set; }

        /// <summary>
        /// Thumbs are collapsed when either edge is shorter than this many pixels. Resize drags are
        /// ignored if they would leave either edge at or below this value plus one.
        /// </summary>
        public int MinEdgeLengthOfThumbVisibilityInPixels { get; set; }
        /// <summary>
        /// Below this edge length in pixels the element is collapsed and the control measures as
        /// zero.
        /// </summary>
        public int MinEdgeLengthOfImageVisibilityInPixels { get; set; }

        public UIElement MapElement
        {
            get => mapElement;
            // Rebuilds all children: it drops the old element and thumbs, adds the new element
            // first and the thumbs after it, then refreshes the layout.
            set
            {
                children.Clear();
                mapElement = value;
                children.Add(value);
                AddThumbs();
                Update();
            }
        }

        static SubMapControl()
        {
            // One class handler catches DragDelta events bubbling from any Thumb inside the
            // control, so the individual thumbs need no event wiring.
            EventManager.RegisterClassHandler(
                typeof(SubMapControl),
                Thumb.DragDeltaEvent,
                new DragDeltaEventHandler((s, e) =>
                {
                    var control = (SubMapControl)s;
                    control.OnThumbDragDelta(e);
                }));
        }

        public SubMapControl()
        {
            children = new VisualCollection(this);
        }

        /// <summary>
        /// Rotates the element around its own center, matching the RotateMatrix that
        /// GetArrangementInfo builds around the pixel center. It then requests a new measure, which
        /// also leads to a new arrange.
        /// </summary>
        private void Update()
        {
            if (mapElement != null && ViewportState != null)
            {
                mapElement.RenderTransformOrigin = new Point(0.5, 0.5);
                mapElement.RenderTransform = new RotateTransform(Azimuth + ViewportState.ViewportRotation);
            }
            InvalidateMeasure();
        }

        /// <summary>
        /// Resize thumbs use ratios -1, 0 and 1 for left/center/right and top/middle/bottom, giving
        /// four corners and four edge midpoints clockwise from the top-left. The remaining offsets
        /// are pixels added before rotation, so they turn with the element: rotate sits 25 px above
        /// the top middle, move 25 px out from the top-left corner, and remove 25 px out from the
        /// top-right corner.
        /// </summary>
        private void AddThumbs()
        {
            // Add REsize thumbs
            AddResizeThumb(-1, -1);
            AddResizeThumb(0, -1);
            AddResizeThumb(1, -1);
            AddResizeThumb(1, 0);
            AddResizeThumb(1, 1);
            AddResizeThumb(0, 1);
            AddResizeThumb(-1, 1);
            AddResizeThumb(-1, 0);

            // Add Rotate 
            AddThumb(
                RotateThumbStyle,
                (a, t) =>
                {
                    ArrangeThumb(a, t, 0, -1, 0, -25);
                },
                (a, m) =>
                {
                    DragRotation(a, m);
                });

            // Add Move
            AddThumb(
                MoveThumbStyle,
                (a, t) =>
                {
                    ArrangeThumb(a, t, -1, -1, -25, -25);
                },
                (a, m) =>
                {
                    // Uses the same ratios and offsets as this thumb's arrange, so the point that
                    // follows the mouse is the thumb's own center.
                    DragMove(a, m, -1, -1, -25, -25);
                });


            // Add Remove
            AddThumbButton(
                RemoveThumbStyle,
                (a, t) =>
                {
                    ArrangeThumb(a, t, 1, -1, 25, -25);
                },
                () =>
                {
                    RemoveCommand?.Execute(null);
                });
        }

        /// <summary>
        /// The same ratios choose both where the thumb sits and which edges its drag changes.
        /// </summary>
        private void AddResizeThumb(int xOffset, int yOffset)
        {
            AddThumb(
                ResizeThumbStyle,
                (a, t) =>
                {
                    ArrangeThumb(a, t, xOffset, yOffset);
                },
                (a, m) =>
                {
                    DragResize(a, m, xOffset, yOffset);
                });
        }

        private void DragRotation(ArrangementInfo a, Point m)
        {
            // Measures the angle clockwise from screen-up, because screen Y grows downward. A
            // mouse straight above the center gives 0°, and one straight to the right gives 90°.
            // Subtracting ViewportRotation stores the Azimuth relative to the map.
            var angle = Math.Atan2(m.X - a.Center.X, a.Center.Y - m.Y);
            Azimuth = angle * 180.0 / Math.PI - ViewportState.ViewportRotation;
        }

        private void DragMove(
            ArrangementInfo a,
            Point mousePoint,
            double xRatio,
            double yRatio,
            double xOffset = 0,
            double yOffset = 0)
        {
            // Finds where the thumb's anchor point lies on screen after rotation. It shifts the
            // center by the distance from that point to the mouse, so the point follows the
            // cursor, then converts the new center to a geo location.
            var corner = new Point(
                a.Center.X + xRatio * a.Size.Width / 2.0 + xOffset,
                a.Center.Y + yRatio * a.Size.Height / 2.0 + yOffset);
            var cornerScreen = a.RotateMatrix.Transform(corner);
            var newCenter = a.Center + (mousePoint - cornerScreen);
            Location = Transformations.PixelCoordinatesToGeoLocation(newCenter, ViewportState);
        }

        private void DragResize(
            ArrangementInfo a,
            Point mousePoint,
            int xRatio,
            int yRatio)
        {
            // Point in image rect coordinates
            var matrix = a.RotateMatrix;
            // Matrix is a struct, so this inverts a copy and a.RotateMatrix stays the forward
            // rotation used below. The inverse maps the mouse into the unrotated rectangle.
            matrix.Invert();
            var image = matrix.Transform(mousePoint);

            // Point from left/top of imagerect ("corner")
            var corner = new Point(a.Center.X - xRatio * a.Size.Width / 2.0, a.Center.Y - yRatio * a.Size.Height / 2.0);
            // The corner lies on the side opposite the dragged thumb (for xRatio 1 it is the left
            // edge), so it stays fixed while the drag moves the other side. An axis with ratio 0
            // keeps the center coordinate.
            var delta = image - corner;

            var resizing = GetResizingVector(delta, a, xRatio, yRatio);

            var anchorImage = corner + resizing;

            var cornerScreen = a.RotateMatrix.Transform(corner);
            var anchorScreen = a.RotateMatrix.Transform(anchorImage);

            // The new center is the screen-space midpoint of the fixed corner and the dragged
            // corner. Example without rotation: center (100,100), size 40x20, right-edge thumb
            // (1,0) dragged to (130,100). This gives corner (80,100), delta (50,0), resizing
            // (50,0), new center (105,100), width 50 and height 20 unchanged.
            var newCenter = cornerScreen + (anchorScreen - cornerScreen) / 2.0;

            // Minimal size check (greater MinEdgeLengthOfThumbVisibilityInPixels)
            var newWidthPixel = Transformations.ApproximatelyEquals(resizing.X, 0)
                ? a.Size.Width
                : resizing.X * Math.Sign(xRatio);
            // A zero component means that axis was not dragged, so the current length is kept.
            // Otherwise the sign turns a drag toward the thumb's side into a positive length,
            // while dragging past the fixed corner gives a negative length that the check below
            // rejects.
            var newHeightPixel = Transformations.ApproximatelyEquals(resizing.Y, 0)
                ? a.Size.Height
                : resizing.Y * Math.Sign(yRatio);
            // If either edge fails this check, the whole drag step is dropped, so all three
            // properties change together or not at all.
            if (newWidthPixel > MinEdgeLengthOfThumbVisibilityInPixels + 1 &&
                newHeightPixel > MinEdgeLengthOfThumbVisibilityInPixels + 1)
            {
                // The sizes are converted at the current Location's latitude, before Location
                // itself is moved.
                WidthInMeters = Transformations.PixelsToMeters(newWidthPixel, ViewportState, Location);
                HeightInMeters = Transformations.PixelsToMeters(newHeightPixel, ViewportState, Location);
                Location = Transformations.PixelCoordinatesToGeoLocation(newCenter, ViewportState);
            }
        }

        /// <summary>
        /// Returns the offset of the dragged corner to its opposite.
        /// </summary>
        private Vector GetResizingVector(Vector delta, ArrangementInfo a, int xRatio, int yRatio)
        {
            // Dragging an edge is easy
            if (yRatio == 0)
            {
                return new Vector(delta.X, 0);
            }

            if (xRatio == 0)
            {
                return new Vector(0, delta.Y);
            }

            // Corner drags keep the aspect ratio: whichever axis dominates relative to the
            // rectangle's shape drives the change, and the other follows with its own sign. With
            // size 40x20, delta (30,5) has ratio 6 > 2 and gives (30,15), while delta (10,20) has
            // ratio 0.5 and gives (40,20). A zero delta.Y takes the first branch and avoids
            // dividing by zero.
            if (delta.Y == 0 || Math.Abs(delta.X / delta.Y) > a.Size.Width / a.Size.Height)
            {
                return new Vector(delta.X, Math.Sign(delta.Y) * Math.Abs(delta.X) * a.Size.Height / a.Size.Width);
            }

            return new Vector(Math.Sign(delta.X) * Math.Abs(delta.Y) * a.Size.Width / a.Size.Height, delta.Y);
        }
        private void ArrangeThumb(
            ArrangementInfo a,
            UIElement thumb,
            double xRatio,
            double yRatio,
            double xOffset = 0,
            double yOffset = 0)
        {
            // Takes the anchor point in the unrotated rectangle, rotates it into place and centers
            // the thumb's desired size on it. The thumb itself is not rotated.
            var corner = new Point(
                a.Center.X + xRatio * a.Size.Width / 2.0 + xOffset,
                a.Center.Y + yRatio * a.Size.Height / 2.0 + yOffset);
            var cornerScreen = a.RotateMatrix.Transform(corner);

            var x = cornerScreen.X - thumb.DesiredSize.Width / 2.0;
            var y = cornerScreen.Y - thumb.DesiredSize.Height / 2.0;
            var width = thumb.DesiredSize.Width;
            var height = thumb.DesiredSize.Height;
            thumb.Arrange(new Rect(x, y, width, height));
        }

        /// <summary>
        /// The arrange and drag actions are stored in the thumb's Tag, where ArrangeOverride and
        /// OnThumbDragDelta read them back.
        /// </summary>
        private void AddThumb(Style style, Action<ArrangementInfo, UIElement> arrange, Action<ArrangementInfo, Point> drag)
        {
            if (style != null)
            {
                var thumb = new Thumb
                {
                    Style = style,
                    Tag = new ThumbProcessing { Arrange = arrange, Drag = drag }
                };
                children.Add(thumb);
            }
        }


        /// <summary>
        /// The button carries only an arrange action, and clicks run through its command. Button is
        /// not a Thumb, so the drag handler never acts on it.
        /// </summary>
        private void AddThumbButton(Style style, Action<ArrangementInfo, UIElement> arrange, Action click)
        {
            if (style != null)
            {
                var button = new Button
                {
                    Style = style,
                    Command = new DelegateCommand(click),
                    Tag = new ThumbProcessing { Arrange = arrange }
                };
                children.Add(button);
            }
        }

        /// <summary>
        /// Per-child callbacks: Arrange positions the child for the current layout, and Drag turns
        /// a mouse position into property changes.
        /// </summary>
        private class ThumbProcessing
        {
            public Action<ArrangementInfo, UIElement> Arrange { get; set; }
            public Action<ArrangementInfo, Point> Drag { get; set; }
        }

        private void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            if (e.OriginalSource is Thumb thumb)
            {
                // Uses the absolute mouse position in this control rather than the event's change
                // values. Each drag step is therefore recomputed from a fresh ArrangementInfo.
                var mousePoint = Mouse.GetPosition(this);

                var tag = (ThumbProcessing)thumb.Tag;
                tag.Drag?.Invoke(GetArrangementInfo(), mousePoint);
            }
        }

        /// <summary>
        /// Children are measured against the element's pixel size. While the element is visible the
        /// control takes all available space, because it arranges in viewport pixel coordinates. A
        /// measure result cannot be infinite, so 1x1 is reported in that case. When the element is
        /// hidden or there is no viewport, the control measures as zero.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (ViewportState != null)
            {
                var sizeInPixel = GetSizeInPixels();
                var isImageVisible = sizeInPixel.Width >= MinEdgeLengthOfImageVisibilityInPixels
                    && sizeInPixel.Height >= MinEdgeLengthOfImageVisibilityInPixels;
                var areThumbVisible = sizeInPixel.Width >= MinEdgeLengthOfThumbVisibilityInPixels
                    && sizeInPixel.Height >= MinEdgeLengthOfThumbVisibilityInPixels;

                foreach (var child in children.OfType<UIElement>())
                {
                    if (child == mapElement)
                    {
                        mapElement.Visibility = isImageVisible ? Visibility.Visible : Visibility.Collapsed;

                    }
                    else if (child is UIElement thumb)
                    {
                        thumb.Visibility = areThumbVisible ? Visibility.Visible : Visibility.Collapsed;
                    }
                    child.Measure(sizeInPixel);
                }

                if (isImageVisible)
                {
                    if (double.IsInfinity(availableSize.Width) || double.IsInfinity(availableSize.Height))
                    {
                        return new Size(1, 1);
                    }
                    return availableSize;
                }
            }
            return new Size(0, 0);
        }

        /// <summary>
        /// Without a viewport it returns a zero center and size with an identity rotation, so
        /// callers can use the result without a null check.
        /// </summary>
        private ArrangementInfo GetArrangementInfo()
        {
            if (!IsViewportStateValid)
            {
                return new ArrangementInfo
                {
                    RotateMatrix = new Matrix()
                };
            }

            // The location's longitude goes through WebMercatorProjection.AdjustLongitude with the
            // viewport center longitude before it is projected into control pixels.
            var center = Transformations.GeoLocationToPixelCoordinates(
                WebMercatorProjection.AdjustLongitude(Location, ViewportState.Center.Longitude),
                ViewportState);
            var size = GetSizeInPixels();
            var matrix = new Matrix();
            // Uses the same angle as Update's render transform, so the thumbs line up with the
            // rotated element.
            matrix.RotateAt(Azimuth + ViewportState.ViewportRotation, center.X, center.Y);

            return new ArrangementInfo
            {
                Center = center,
                Size = size,
                RotateMatrix = matrix
            };
        }

        /// <summary>
        /// Returns arrangeSize even without a viewport, in which case no child is arranged.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (ViewportState != null)
            {
                var a = GetArrangementInfo();

                foreach (var child in children.OfType<FrameworkElement>())
                {
                    // When rotating the map image, the render transform is to center and then
                    // back to top left.
                    if (child == mapElement)
                    {
                        mapElement.Arrange(new Rect(
                            a.Center.X - a.Size.Width / 2,
                            a.Center.Y - a.Size.Height / 2,
                            a.Size.Width,
                            a.Size.Height));
                    }
                    else
                    {
                        // Only children carrying a ThumbProcessing tag are positioned here.
                        if (child.Tag is ThumbProcessing tag)
                        {
                            tag.Arrange(a, child);
                        }
                    }
                }
            }

            return arrangeSize;
        }

        /// <summary>
        /// Returns zero without a viewport. Otherwise both meter sizes are scaled for the zoom and
        /// Location's latitude, and they become 0 while Location is null.
        /// </summary>
        private Size GetSizeInPixels()
        {
            if (!IsViewportStateValid)
            {
                return new Size(0, 0);
            }

            return new Size(
                Transformations.MetersToPixels(WidthInMeters, ViewportState, Location),
                Transformations.MetersToPixels(HeightInMeters, ViewportState, Location));
        }

        private bool IsViewportStateValid => ViewportState != null;

        /// <summary>
        /// The visual tree sees exactly the children collection, which is how the element and
        /// thumbs become visible and hit-testable.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return children[index];
        }

        protected override int VisualChildrenCount => children.Count;

        /// <summary>
        /// Layout snapshot shared by the arrange and drag code: the pixel center, the pixel size
        /// and the rotation about that center.
        /// </summary>
        private class ArrangementInfo
        {
            public Point Center { get; internal set; }
            public Size Size { get; internal set; }
            public Matrix RotateMatrix { get; set; }
        }
    }
}
