/*
 * Draws a map scale bar as a bracket-shaped line and a bold label. The line's width covers a round
 * distance of 1, 2 or 5 times a power of ten units. The unit system is picked once in the
 * constructor from the current region's metric setting. Each measure pass reads the viewport
 * state, builds the line points and size in CalculateScale, and sets the label text and box in
 * SetLabel. The returned size is what the layer reports, so the layer grows to fit the bar.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixdalin.Frontend.UiStrings;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public class MapScaleLayer : Canvas
    {
        private const double MinWidthOfLayer = 100;
        private const double LineStrokeThickness = 2;
        private const double LineHeight = 25;
        private readonly Polyline line = new Polyline {StrokeThickness = LineStrokeThickness};

        private readonly TextBlock label = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            TextAlignment = TextAlignment.Center
        };

        /// <summary>
        /// AffectsMeasure makes every viewport change rerun MeasureOverride, which is the only
        /// place the scale is recalculated.
        /// </summary>
        public static readonly DependencyProperty ViewportStateProperty = Map.ViewportStateProperty.AddOwner(typeof (MapScaleLayer), new FrameworkPropertyMetadata { AffectsMeasure = true });

        public MapScaleLayer()
        {
            IsHitTestVisible = false;
            MinWidth = MinWidthOfLayer;

            Children.Add(line);
            Children.Add(label);

            // The stroke is bound to the inherited Foreground, so the line always takes the same
            // colour as the label text.
            line.SetBinding(Shape.StrokeProperty, new Binding { Source = this, Path = new PropertyPath(TextElement.ForegroundProperty) });

            // In metric regions the unit is one meter and the label switches to the major unit at
            // 1000. Otherwise the unit is one foot (0.3048 m) and the label switches at 5280.
            var info = new ScaleInfo();
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                info.MetersPerUnit = 1;
                info.MinorPerMajorUnit = 1000;
                info.MinorPerMajorUnitForDisplay = 1000;
                info.MajorUnitName = Maps.ScaleInKilometers;
                info.MinorUnitName = Maps.ScaleInMeters;
            }
            else
            {
                info.MetersPerUnit = .3048;
                info.MinorPerMajorUnit = 5280;
                info.MinorPerMajorUnitForDisplay = 5000;
                info.MajorUnitName = Maps.ScaleInMiles;
                info.MinorUnitName = Maps.ScaleInFoot;
            }

            RegionalScaleInfo = info;
        }

        private ScaleInfo RegionalScaleInfo { get; }

        protected override Size MeasureOverride(Size availableSize)
        {
            var size = new Size();
            var viewportState = Map.GetViewportState(this);
            // With no viewport the layer reports zero size, and the line and label keep whatever
            // they last had.
            if (viewportState == null)
            {
                return size;
            }

            var tuple = CalculateScale(RegionalScaleInfo, viewportState, size);
            size = tuple.Item1;
            double scaleLength = tuple.Item2;

            SetLabel(RegionalScaleInfo, size, scaleLength);

            line.Measure(size);
            label.Measure(size);

            return size;
        }

        private (Size size, double scaleLength) CalculateScale(ScaleInfo info, ViewportState state, Size size)
        {
            // This is the number of screen pixels one unit spans at the map center, and every
            // later width is scaled from it.
            double scaleLineDistanceInUnits = Transformations.MetersToPixels(info.MetersPerUnit, state, state.Center);
            // The unit count that fits into MinWidth is rounded up to 2, 5 or 10 times its power
            // of ten, so the bar is never narrower than MinWidth. For example, at 0.37 px per
            // meter, 100 / 0.37 = 270.27, the power is 100 and the ratio 2.70 rounds to 500. The
            // width is then 500 * 0.37 + 4 = 189 px.
            double unit = (MinWidth/scaleLineDistanceInUnits);
            var log = Math.Floor(Math.Log10(unit));
            var power = Math.Pow(10, log);
           
            if (unit/power < 2)
                unit = 2*power;
            else if (unit / power < 5)
                unit = 5*power;
            else
                unit = 10*power;
            

            // The bar is padded by the stroke thickness on each side, and the points are inset by
            // half a stroke, so the thick end ticks are not clipped at the layer edges.
            var strokeBorderOverlapping = line.StrokeThickness;

            size.Width = (unit*scaleLineDistanceInUnits)+(strokeBorderOverlapping*2);
            size.Height = LineHeight + strokeBorderOverlapping;

            double startX = strokeBorderOverlapping / 2;
            double endX = size.Width - strokeBorderOverlapping / 2;
            double halfHeight = size.Height / 2;
            double fullHeight = size.Height - strokeBorderOverlapping / 2;

            // The points run up from the bottom at both ends to half height, joined along the
            // bottom, which forms an open bracket.
            line.Points = new PointCollection
            {
                new Point(startX, halfHeight),
                new Point(startX, fullHeight),
                new Point(endX, fullHeight),
                new Point(endX, halfHeight)
            };

            // A zero pixels-per-unit value gives infinity times zero, which is NaN. In that case
            // the layer collapses to zero size instead of returning NaN from measure.
            if (double.IsNaN(size.Height) || double.IsNaN(size.Width))
            {
                size = new Size(0, 0);
            }

            return (size, unit);
        }

        private void SetLabel(ScaleInfo info, Size size, double length)
        {
            // The resource strings are used as format patterns with one argument. For example,
            // metric 2000 gives 2 with the kilometer pattern, while 500 stays below 1000 and gives
            // 500 with the meter pattern.
            var displayLength = length / info.MinorPerMajorUnitForDisplay;

            var text = length >= info.MinorPerMajorUnit ?
                string.Format(info.MajorUnitName, displayLength) :
                string.Format(info.MinorUnitName, length);

            label.Text = text;
            // The label spans the same box as the line, and its centred text places the number
            // over the middle of the bar.
            label.Width = size.Width;
            label.Height = size.Height;
            label.FontWeight = FontWeights.Bold;
        }
        
        /// <summary>
        /// MinorPerMajorUnit is the threshold, in units, at which the label switches to the major
        /// unit name. MinorPerMajorUnitForDisplay is the divisor applied to the length for that
        /// major-unit number.
        /// </summary>
        private struct ScaleInfo
        {
            public double MetersPerUnit { get; set; }
            public double MinorPerMajorUnit { get; set; }
            public string MinorUnitName { get; set; }
            public string MajorUnitName { get; set; }
            public double MinorPerMajorUnitForDisplay { get; set; }
        }
    }
}
