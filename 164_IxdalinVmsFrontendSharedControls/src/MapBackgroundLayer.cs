/*
 * Draws a bounded background area behind the map when the viewport bounds are limited on X. It
 * fills the whole control with BorderBrush and projects the cartesian area, minus its margins,
 * into pixels with a rotation-free matrix. It then rotates about the control's centre and fills
 * the area with Background. Up to three levels of grid lines are drawn in Foreground, and the area
 * is outlined with EdgeBrush. Viewport state and bounds are shared with Map through AddOwner, and
 * AffectsRender makes any change to them repaint the layer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl {
    /// <summary>
    /// Background Map for displaying special erea
    /// </summary>
    public class MapBackgroundLayer : Control {
        public static readonly DependencyProperty ViewportStateProperty =
            Map.ViewportStateProperty.AddOwner(typeof(MapBackgroundLayer), new FrameworkPropertyMetadata {
                AffectsRender = true
            });

        public static readonly DependencyProperty ViewportBoundsProperty =
            Map.ViewportBoundsProperty.AddOwner(typeof(MapBackgroundLayer), new FrameworkPropertyMetadata {
                AffectsRender = true
            });

        public static readonly DependencyProperty EdgeBrushProperty =
            DependencyProperty.Register(nameof(EdgeBrush), typeof(Brush), typeof(MapBackgroundLayer), new FrameworkPropertyMetadata {
                AffectsRender = true
            });

        /// <summary>
        /// Each grid level after the first uses cells one fifth the size of the level before it.
        /// </summary>
        private const int GridLevels = 3;
        /// <summary>
        /// A finer level is drawn only while its cell is at least this many pixels wide. The first
        /// level is always drawn.
        /// </summary>
        private const int MinExtentInPixelsToDisplayGrid = 20;
        
        public ViewportBounds ViewportBounds {
            get { return (ViewportBounds)GetValue(ViewportBoundsProperty); }
            set { SetValue(ViewportBoundsProperty, value); }
        }

        public Brush EdgeBrush {
            get { return (Brush)GetValue(EdgeBrushProperty); }
            set { SetValue(EdgeBrushProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext) {
            if (drawingContext == null) {
                throw new ArgumentNullException(nameof(drawingContext));
            }

            var viewportState = Map.GetViewportState(this);
            var viewportBounds = ViewportBounds;
            // Without both state and bounds there is nothing to project, so nothing, not even the
            // placeholder, is drawn.
            if (viewportState == null || viewportBounds == null)
                return;
            if (!viewportBounds.IsXLimited)
                return;

            var canvas = viewportBounds.CartesianBound;
            // Shrinks the cartesian bound by its margins on each side to get the area that is
            // actually drawn.
            var cartesianCanvas = new Rect(
                canvas.X + viewportBounds.CartesianMargin.Left,
                canvas.Y + viewportBounds.CartesianMargin.Top,
                canvas.Width - viewportBounds.CartesianMargin.Left - viewportBounds.CartesianMargin.Right,
                canvas.Height - viewportBounds.CartesianMargin.Top - viewportBounds.CartesianMargin.Bottom);

            var renderSize = this.RenderSize;
            var viewPortCenter = new Point(renderSize.Width / 2, renderSize.Height / 2);
            var screenRect = new Rect(renderSize);

            //draw a placeholder
            drawingContext.DrawRectangle(BorderBrush, null, screenRect);

            // Projecting without rotation keeps the area an axis-aligned Rect. The view rotation
            // is applied afterwards with PushTransform, which the Pop at the end undoes.
            var matrix = CreateMatrixNoRotation(viewportState, viewPortCenter);
            var baseCellSize = new Vector(viewportBounds.CartesianBaseCellSize, viewportBounds.CartesianBaseCellSize);

            var cameraTopLeft = matrix.Transform(cartesianCanvas.TopLeft);
            var cameraBottomRight = matrix.Transform(cartesianCanvas.BottomRight);
            //this is the area of the map in vieport units
            var pixelCanvas = new Rect(cameraTopLeft, cameraBottomRight);
            // Transforming a Vector ignores the matrix translation, so only the zoom scale applies
            // to the cell size.
            var pixelCell = matrix.Transform(baseCellSize);

            drawingContext.PushTransform(new RotateTransform(viewportState.ViewportRotation, viewPortCenter.X, viewPortCenter.Y));
            //draw the area bounds
            drawingContext.DrawRectangle(Background, null, pixelCanvas);
            DrawLines(drawingContext, pixelCanvas, screenRect, pixelCell);
            //draw the area bounds
            drawingContext.DrawRectangle(null, new Pen(EdgeBrush, 1), pixelCanvas);
            drawingContext.Pop();
        }

        private void DrawLines(DrawingContext drawingContext, Rect pixelCanvas, Rect screenRect, Vector pixelCell) {
            // The loop cell starts as the projected base cell and is divided by 5 at the end of
            // each level.
            for (int i = 0; i < GridLevels; i++) {
                double width = pixelCell.X;
                if (width < MinExtentInPixelsToDisplayGrid && i != 0) {
                    break;
                }

                // The pen grows slowly with cell size. For example, a 100-pixel cell gives
                // ln(100)/3, about 1.5 pixels.
                double thickness = Math.Log(width) / GridLevels;
                Pen pen = new Pen(Foreground, thickness);

                // Starts at the last grid line at or left of screen x = 0, but never left of the
                // canvas. For example, X = -250 and width 100 give floor(2.5)·100 - 250 = -50. X =
                // 30 gives -70, clamped to 30.
                double x = Math.Max(Math.Floor(-pixelCanvas.X / width) * width + pixelCanvas.X, pixelCanvas.X);
                // Stops at whichever comes first, the right edge of the screen or the right edge
                // of the canvas, so off-screen lines on the right are skipped.
                double xMax = Math.Min(screenRect.Width, pixelCanvas.X + pixelCanvas.Width);

                while (x <= xMax) {
                    drawingContext.DrawLine(pen, new Point(x, pixelCanvas.Y), new Point(x, pixelCanvas.Y + pixelCanvas.Height));
                    x += width;
                }

                // Rows begin at the canvas top or at a value computed from the cell pitch near the
                // screen top, whichever is lower. They then step by the cell height.
                double y = Math.Max(Math.Floor(-pixelCanvas.Y / pixelCell.Y) * width + pixelCanvas.Y, pixelCanvas.Y);
                double yMax = Math.Min(screenRect.Height, pixelCanvas.Y + pixelCanvas.Height);

                while (y <= yMax) {
                    drawingContext.DrawLine(pen, new Point(pixelCanvas.X, y), new Point(pixelCanvas.X + pixelCanvas.Width, y));
                    y += pixelCell.Y;
                }
                pixelCell = new Vector(pixelCell.X / 5, pixelCell.Y / 5);
            }
        }

        internal static Matrix CreateMatrixNoRotation(ViewportState state, Point viewPortCenter) {
            // The projected world is 256 pixels at zoom 0 and doubles each level. For example,
            // zoom 3 gives 2048 pixels.
            var mapSize = (Math.Pow(2, state.ZoomLevel) * 256);
            return Transformations.CreateMatrix(
                WebMercatorProjection.Transform(state.Center),
                mapSize,
                0,
                viewPortCenter);
        }
    }
}
