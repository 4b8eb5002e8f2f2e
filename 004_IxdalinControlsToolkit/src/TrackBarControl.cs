/*
 * The value is kept inside minimum..maximum. The Value setter clamps it, and the Minimum and
 * Maximum setters move the other bound when needed and reassign Value to re-clamp it. Painting
 * maps values to pixels through TrackStart, TrackLength and PositionOf. Mouse input maps pixels
 * back through ValueAt and relies on the Value setter to clamp and to raise ValueChanged. The
 * thumb size feeds the track geometry, so setting an image shifts where every value is drawn.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Controls
{
    /// <summary>
    /// A track bar drawn in the host application's colours: a bar (BarColor, the part up to the value in
    /// BarColorActive), tick marks (TickColor) and a thumb, which is an image when one is set.
    /// </summary>
    public class TrackBarControl : Control
    {
        private int minimum;
        /// <summary>
        /// The default range is 0 to 10, with value 0 and a tick at every step.
        /// </summary>
        private int maximum = 10;
        private int value;
        private int tickFrequency = 1;
        private Image thumbImage;

        public TrackBarControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BarColor = SystemColors.ScrollBar;
            BarColorActive = SystemColors.Highlight;
            TickColor = SystemColors.ControlText;
            BarWidth = 4;
            Orientation = Orientation.Horizontal;
            TickStyle = TickStyle.BottomRight;
        }

        public event EventHandler ValueChanged;

        public Color BarColor { get; set; }

        public Color BarColorActive { get; set; }

        public Color TickColor { get; set; }

        /// <summary>Thickness of the bar in pixels.</summary>
        public int BarWidth { get; set; }

        /// <summary>Distance of the bar from the edges of the control along its length, in pixels.</summary>
        public int BarOffset { get; set; }

        /// <summary>Shift of the hue of the active bar colour, in degrees.</summary>
        public float HueShift { get; set; }

        public Orientation Orientation { get; set; }

        public TickStyle TickStyle { get; set; }

        public int TickFrequency
        {
            get { return tickFrequency; }
            // Zero or negative becomes 1, so the tick loop in OnPaint always advances.
            set { tickFrequency = Math.Max(1, value); Invalidate(); }
        }

        public int Minimum
        {
            get { return minimum; }
            // Raising Minimum above Maximum drags Maximum along. For example, with the range 0 to
            // 10, setting Minimum to 15 gives the range 15 to 15; Value is re-clamped to 15 and
            // ValueChanged fires.
            set { minimum = value; if (maximum < value) maximum = value; Value = this.value; Invalidate(); }
        }

        public int Maximum
        {
            get { return maximum; }
            // Lowering Maximum below Minimum drags Minimum down the same way, and the value is
            // re-clamped into the new range.
            set { maximum = value; if (minimum > value) minimum = value; Value = this.value; Invalidate(); }
        }

        [DefaultValue(0)]
        public int Value
        {
            get { return value; }
            set
            {
                // ValueChanged fires only on a real change. For example, with range 0 to 10 and
                // value 10, assigning 12 clamps to 10 and raises nothing.
                int clamped = Math.Max(minimum, Math.Min(maximum, value));
                if (clamped == this.value)
                {
                    return;
                }

                this.value = clamped;
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetThumbImage(Image image)
        {
            thumbImage = image;
            Invalidate();
        }

        private bool Horizontal { get { return Orientation == Orientation.Horizontal; } }

        /// <summary>
        /// The default thumb is 9 by 17 pixels lying across a horizontal bar, and 17 by 9 on a
        /// vertical one.
        /// </summary>
        private Size ThumbSize { get { return thumbImage != null ? thumbImage.Size : (Horizontal ? new Size(9, 17) : new Size(17, 9)); } }

        /// <summary>
        /// The track starts half a thumb in from the edge, so the thumb centred at either end still
        /// fits. For example, BarOffset 0 with the default horizontal thumb gives 9 / 2 = 4.
        /// </summary>
        private int TrackStart { get { return BarOffset + (Horizontal ? ThumbSize.Width : ThumbSize.Height) / 2; } }

        /// <summary>
        /// The track is the control length minus TrackStart at both ends, and at least 1 so that
        /// divisions by it are safe. For example, width 100 gives 100 - 2 * 4 = 92.
        /// </summary>
        private int TrackLength { get { return Math.Max(1, (Horizontal ? Width : Height) - 2 * TrackStart); } }

        private int PositionOf(int v)
        {
            // The range is at least 1, so Minimum equal to Maximum never divides by zero. The long
            // product cannot overflow. For example, range 0 to 10 with v = 5 and TrackLength 92
            // gives offset 46, so x = 4 + 46 = 50.
            int range = Math.Max(1, maximum - minimum);
            int offset = (int)((long)(v - minimum) * TrackLength / range);
            // A vertical bar has its minimum at the bottom.
            return Horizontal ? TrackStart + offset : TrackStart + TrackLength - offset;
        }

        private int ValueAt(Point point)
        {
            // This is the inverse of PositionOf and does not clamp; the Value setter does that.
            // For example, x = 50 gives along = 46 and 0 + round(46 * 10 / 92) = 5. With range 0
            // the result is always Minimum.
            int along = Horizontal ? point.X - TrackStart : TrackStart + TrackLength - point.Y;
            int range = maximum - minimum;
            return minimum + (int)Math.Round((double)along * range / TrackLength);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The centre line across the bar, about which the bar and the thumb are both centred.
            int middle = (Horizontal ? Height : Width) / 2;
            int position = PositionOf(value);

            Rectangle bar = Horizontal
                ? new Rectangle(TrackStart, middle - BarWidth / 2, TrackLength, BarWidth)
                : new Rectangle(middle - BarWidth / 2, TrackStart, BarWidth, TrackLength);
            // Horizontally, the active part runs from the left end to the thumb. Vertically, it
            // runs from the thumb down to the bottom, because the minimum lies at the bottom.
            Rectangle active = Horizontal
                ? new Rectangle(bar.Left, bar.Top, position - bar.Left, bar.Height)
                : new Rectangle(bar.Left, position, bar.Width, bar.Bottom - position);
            using (Brush barBrush = new SolidBrush(BarColor))
            using (Brush activeBrush = new SolidBrush(ShiftHue(BarColorActive, HueShift)))
            {
                g.FillRectangle(barBrush, bar);
                g.FillRectangle(activeBrush, active);
            }

            if (TickStyle != TickStyle.None)
            {
                using (Pen tickPen = new Pen(TickColor))
                {
                    // Ticks step from Minimum by TickFrequency, so Maximum gets a tick only when
                    // the range divides evenly. For example, 0 to 10 with frequency 3 draws ticks
                    // at 0, 3, 6 and 9.
                    for (int v = minimum; v <= maximum; v += tickFrequency)
                    {
                        int p = PositionOf(v);
                        if (TickStyle == TickStyle.TopLeft || TickStyle == TickStyle.Both)
                        {
                            DrawTick(g, tickPen, p, 1);
                        }

                        if (TickStyle == TickStyle.BottomRight || TickStyle == TickStyle.Both)
                        {
                            // Each tick is 3 pixels long. Top or left ticks start 1 pixel in;
                            // bottom or right ticks end 2 pixels before the far edge.
                            DrawTick(g, tickPen, p, (Horizontal ? Height : Width) - 5);
                        }
                    }
                }
            }

            Size thumb = ThumbSize;
            // The thumb is centred on the value's position along the bar and on the middle line
            // across it.
            Rectangle thumbRect = Horizontal
                ? new Rectangle(position - thumb.Width / 2, middle - thumb.Height / 2, thumb.Width, thumb.Height)
                : new Rectangle(middle - thumb.Width / 2, position - thumb.Height / 2, thumb.Width, thumb.Height);
            if (thumbImage != null)
            {
                g.DrawImage(thumbImage, thumbRect);
            }
            else
            {
                // Without an image, the thumb is a solid rectangle in the control's ForeColor.
                using (Brush thumbBrush = new SolidBrush(ForeColor))
                {
                    g.FillRectangle(thumbBrush, thumbRect);
                }
            }
        }

        private void DrawTick(Graphics g, Pen pen, int position, int from)
        {
            if (Horizontal)
            {
                g.DrawLine(pen, position, from, position, from + 3);
            }
            else
            {
                g.DrawLine(pen, from, position, from + 3, position);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button moves the value. The same check in OnMouseMove makes a drag
            // follow the pointer while the button is held.
            if (e.Button == MouseButtons.Left)
            {
                Value = ValueAt(e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                Value = ValueAt(e.Location);
            }
        }

        private static Color ShiftHue(Color color, float degrees)
        {
            // A zero shift returns the colour untouched, avoiding the rounding loss of a round
            // trip through HSL.
            if (degrees == 0F)
            {
                return color;
            }

            // C#'s % keeps the dividend's sign, so negative results are lifted into [0, 360). For
            // example, hue 30 with a shift of -90 gives -60, which becomes 300.
            float hue = (color.GetHue() + degrees) % 360F;
            if (hue < 0F)
            {
                hue += 360F;
            }

            // GetBrightness gives HSL lightness. c is the chroma, x is the second-largest
            // component, and m lifts all three channels to the right lightness.
            float s = color.GetSaturation(), l = color.GetBrightness();
            float c = (1F - Math.Abs(2F * l - 1F)) * s;
            float x = c * (1F - Math.Abs(hue / 60F % 2F - 1F));
            float m = l - c / 2F;
            float r = 0F, g = 0F, b = 0F;
            // The sector 0 to 5 decides which channels get c and x. For example, hue 300 is sector
            // 5 and falls to default, so red = c and blue = x.
            switch ((int)(hue / 60F))
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }

            // Alpha is kept, and the channels are truncated rather than rounded.
            return Color.FromArgb(color.A, (int)((r + m) * 255), (int)((g + m) * 255), (int)((b + m) * 255));
        }
    }
}
