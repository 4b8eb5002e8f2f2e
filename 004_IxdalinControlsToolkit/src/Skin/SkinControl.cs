// Plain stand-in for the skin control engine (skinned controls drawn from a bitmap and an XML widget list), which is in
// no part: it reads the widgets (name, bounds, state, drag area) of the skin XML, draws the skin bitmap and the widgets
// and drags a widget's thumb inside its drag area.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Ixdalin.Controls
{
    /// <summary>Hue and saturation the skin is tinted with.</summary>
    public class Hsl
    {
        public float Hue { get; set; }

        public float Saturation { get; set; }
    }

    /// <summary>Maps a widget's position in its drag area to values.</summary>
    public abstract class WidgetDragController
    {
        /// <summary>Moves the widget by the given pixels inside the area.</summary>
        internal abstract void Move(Widget widget, int dx, int dy);
    }

    /// <summary>Drags a widget inside a rectangle; its position there is ValueX/ValueY between their minimum and maximum.</summary>
    public class ExtendedRectangleWDC : WidgetDragController
    {
        private double valueX;
        private double valueY;

        public ExtendedRectangleWDC(Rectangle area)
        {
            this.Area = area;
        }

        public Rectangle Area { get; }

        public double MinValueX { get; set; }

        public double MaxValueX { get; set; } = 1.0;

        public double MinValueY { get; set; }

        public double MaxValueY { get; set; } = 1.0;

        public double ValueX
        {
            get => this.valueX;
            set => this.valueX = Math.Max(this.MinValueX, Math.Min(this.MaxValueX, value));
        }

        public double ValueY
        {
            get => this.valueY;
            set => this.valueY = Math.Max(this.MinValueY, Math.Min(this.MaxValueY, value));
        }

        internal override void Move(Widget widget, int dx, int dy)
        {
            this.ValueX += dx * (this.MaxValueX - this.MinValueX) / Math.Max(1, this.Area.Width - widget.Bounds.Width);
            this.ValueY += dy * (this.MaxValueY - this.MinValueY) / Math.Max(1, this.Area.Height - widget.Bounds.Height);
        }

        /// <summary>Where the widget stands for the current values.</summary>
        internal Point Location(Widget widget)
        {
            double fx = (this.ValueX - this.MinValueX) / Math.Max(double.Epsilon, this.MaxValueX - this.MinValueX);
            double fy = (this.ValueY - this.MinValueY) / Math.Max(double.Epsilon, this.MaxValueY - this.MinValueY);
            return new Point(this.Area.X + (int)(fx * (this.Area.Width - widget.Bounds.Width)), this.Area.Y + (int)(fy * (this.Area.Height - widget.Bounds.Height)));
        }
    }

    /// <summary>A part of a skin control: a rectangle of the skin with its state.</summary>
    public class Widget
    {
        public string Name { get; internal set; }

        public Rectangle Bounds { get; internal set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsPressed { get; set; }

        public bool IsHilited { get; set; }

        public bool IsVisible { get; set; } = true;

        public WidgetDragController DragController { get; internal set; }
    }

    /// <summary>The widgets of a skin control, by position and by name.</summary>
    public class WidgetCollection : IEnumerable<Widget>
    {
        private readonly List<Widget> widgets = new List<Widget>();

        public Widget this[string name] => this.widgets.First(w => w.Name == name);

        public Widget this[int index] => this.widgets[index];

        public int Count => this.widgets.Count;

        internal void Add(Widget widget) => this.widgets.Add(widget);

        public IEnumerator<Widget> GetEnumerator() => this.widgets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }

    /// <summary>
    /// A control drawn from a skin: the XML's <c>Root/Widgets</c> elements give the control's size (the element
    /// <c>SkinControl</c>) and its widgets (Name, X, Y, W, H, Visible, Enabled; a dragable widget names its drag area in
    /// <c>DragArea="x;y;w;h"</c>).
    /// </summary>
    public class SkinControl : Control
    {
        private Image skin;
        private Widget dragged;
        private Point lastMouse;

        public SkinControl()
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public WidgetCollection Widgets { get; } = new WidgetCollection();

        public Size SkinSize { get; private set; }

        public Hsl Hsl { get; } = new Hsl();

        public void LoadSkin(XmlDocument xml, Image image)
        {
            this.skin = image;
            foreach (XmlElement element in xml.SelectNodes("/Root/Widgets/*"))
            {
                var bounds = new Rectangle(Int(element, "X"), Int(element, "Y"), Int(element, "W"), Int(element, "H"));
                if (element.Name == "SkinControl")
                {
                    this.SkinSize = bounds.Size;
                    continue;
                }

                var widget = new Widget
                {
                    Name = element.GetAttribute("Name"),
                    Bounds = bounds,
                    IsVisible = element.GetAttribute("Visible") != "false",
                    IsEnabled = element.GetAttribute("Enabled") != "false",
                };
                string area = element.GetAttribute("DragArea");
                if (area.Length > 0)
                {
                    int[] a = area.Split(';').Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    widget.DragController = new ExtendedRectangleWDC(new Rectangle(a[0], a[1], a[2], a[3]));
                }

                this.Widgets.Add(widget);
            }
        }

        protected virtual void OnWidgetDragMove(Widget widget)
        {
        }

        protected virtual void OnWidgetDragEnd(Widget widget)
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.dragged = this.Widgets.FirstOrDefault(w => w.IsEnabled && w.IsVisible && w.DragController != null && this.BoundsOf(w).Contains(e.Location));
            if (this.dragged != null)
            {
                this.dragged.IsPressed = true;
                this.lastMouse = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.dragged != null)
            {
                this.dragged.DragController.Move(this.dragged, e.X - this.lastMouse.X, e.Y - this.lastMouse.Y);
                this.lastMouse = e.Location;
                this.OnWidgetDragMove(this.dragged);
                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (this.dragged != null)
            {
                Widget widget = this.dragged;
                this.dragged = null;
                widget.IsPressed = false;
                this.OnWidgetDragEnd(widget);
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.skin != null)
            {
                e.Graphics.DrawImage(this.skin, 0, 0, this.SkinSize.Width, this.SkinSize.Height);
            }

            foreach (Widget widget in this.Widgets.Where(w => w.IsVisible))
            {
                using (var brush = new SolidBrush(widget.IsEnabled ? (widget.IsPressed ? SystemColors.ControlDark : SystemColors.Control) : SystemColors.ControlLight))
                {
                    e.Graphics.FillRectangle(brush, this.BoundsOf(widget));
                }
            }
        }

        private Rectangle BoundsOf(Widget widget)
        {
            return widget.DragController is ExtendedRectangleWDC rectangle ? new Rectangle(rectangle.Location(widget), widget.Bounds.Size) : widget.Bounds;
        }

        private static int Int(XmlElement element, string name)
        {
            return int.TryParse(element.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }
    }
}
