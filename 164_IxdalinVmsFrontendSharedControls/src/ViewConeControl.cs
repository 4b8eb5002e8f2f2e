/*
 * Draws a filled, translucent wedge from the centre of the element's render area. The two edges
 * run Length pixels out, at Azimuth minus and plus half of Angle, and the figure closes back to
 * the centre, which gives a triangle. A change to any of the three properties redraws it.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// The cone a camera sees, drawn from the element's centre: Azimuth (degrees clockwise from north), Angle (degrees)
    /// and Length (pixels).
    /// </summary>
    public class ViewConeControl : FrameworkElement
    {
        public static readonly DependencyProperty AzimuthProperty = DependencyProperty.Register(nameof(Azimuth), typeof(double), typeof(ViewConeControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(nameof(Angle), typeof(double), typeof(ViewConeControl),
            new FrameworkPropertyMetadata(60.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(nameof(Length), typeof(double), typeof(ViewConeControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Azimuth
        {
            get { return (double)GetValue(AzimuthProperty); }
            set { SetValue(AzimuthProperty, value); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                // The figure is filled and closed, and its edge lines are not stroked;
                // DrawGeometry also gets no pen, so only the fill is drawn.
                context.BeginFigure(center, true, true);
                context.LineTo(PointAt(center, Azimuth - Angle / 2), false, false);
                context.LineTo(PointAt(center, Azimuth + Angle / 2), false, false);
            }

            drawingContext.DrawGeometry(new SolidColorBrush(Color.FromArgb(80, 65, 105, 225)), null, geometry);
        }

        /// <summary>
        /// Bearing 0 points up because screen Y grows downward, which is why the cosine is
        /// subtracted; bearing 90 points right. Example: Length 100, Azimuth 0 and Angle 60 give
        /// edges at -30 and 30 degrees, ending at the centre plus (-50, -86.6) and plus (50,
        /// -86.6).
        /// </summary>
        private Point PointAt(Point center, double bearing)
        {
            var radians = bearing * Math.PI / 180.0;
            return new Point(center.X + Length * Math.Sin(radians), center.Y - Length * Math.Cos(radians));
        }
    }
}
