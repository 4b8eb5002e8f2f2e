// Stand-in for the Infragistics control suite (Infragistics.Win): UltraControlBase, the base of the controls that host a
// Windows Forms control (grid on DataGridView, tree on TreeView), the draw/creation filter hooks and the element tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>Base of the stand-in controls that host a Windows Forms control (grid on DataGridView, tree on TreeView).</summary>
    public class UltraControlBase : Control, ISupportInitialize
    {
        private Appearance appearance;

        /// <summary>
        /// UltraControlBase itself never calls these filters or reads the theme and styling
        /// switches, while Infragistics consults them as it creates and draws its elements.
        /// </summary>
        public IUIElementDrawFilter DrawFilter { get; set; }
        public IUIElementCreationFilter CreationFilter { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public bool UseAppStyling { get; set; }

        public Appearance Appearance
        {
            get { return appearance ?? (appearance = new Appearance()); }
            set { appearance = value; ApplyAppearance(); }
        }

        /// <summary>The Windows Forms control this control is built on, docked to fill it.</summary>
        protected Control Inner { get; private set; }

        protected void Host(Control inner)
        {
            Inner = inner;
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            inner.Click += (s, e) => OnClick(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
            inner.MouseDown += (s, e) => OnMouseDown(e);
            inner.MouseUp += (s, e) => OnMouseUp(e);
            inner.MouseMove += (s, e) => OnMouseMove(e);
            inner.MouseClick += (s, e) => OnMouseClick(e);
            inner.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            inner.MouseEnter += (s, e) => OnMouseEnter(e);
            inner.MouseLeave += (s, e) => OnMouseLeave(e);
            inner.MouseHover += (s, e) => OnMouseHover(e);
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.DragEnter += (s, e) => OnDragEnter(e);
            inner.DragOver += (s, e) => OnDragOver(e);
            inner.DragDrop += (s, e) => OnDragDrop(e);
            inner.DragLeave += (s, e) => OnDragLeave(e);
            inner.QueryContinueDrag += (s, e) => OnQueryContinueDrag(e);
            inner.GiveFeedback += (s, e) => OnGiveFeedback(e);
        }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set { base.AllowDrop = value; if (Inner != null) Inner.AllowDrop = value; }
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            if (Inner != null) Inner.ContextMenuStrip = ContextMenuStrip;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Inner?.Focus();
        }

        public override bool Focused { get { return base.Focused || (Inner != null && Inner.ContainsFocus); } }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyAppearance();
        }

        protected virtual void ApplyAppearance()
        {
            appearance?.ApplyTo(Inner ?? this);
        }

        public virtual void BeginInit() { }
        public virtual void EndInit() { }
    }

    public interface IUIElementDrawFilter
    {
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
    }

    public interface IUIElementCreationFilter
    {
        void AfterCreateChildElements(UIElement parent);
        bool BeforeCreateChildElements(UIElement parent);
    }

    /// <summary>A visual piece of a control (a cell, a node, a header): its rectangle and the object it shows.</summary>
    public class UIElement
    {
        private readonly List<UIElement> childElements = new List<UIElement>();

        public UIElement(UIElement parent, object context, Rectangle rect, Control control)
        {
            Parent = parent;
            Context = context;
            Rect = rect;
            Control = control;
            parent?.childElements.Add(this);
        }

        public UIElement Parent { get; }
        public object SelectableItem { get; set; }
        public virtual bool Enabled { get { return Control == null || Control.Enabled; } }
        public IToolTipItem ToolTipItem { get; set; }
        public object Context { get; }
        public Rectangle Rect { get; set; }
        public Control Control { get; }
        public List<UIElement> ChildElements { get { return childElements; } }

        /// <summary>The object of the given type this element or one of its ancestors (when asked) shows.</summary>
        public object GetContext(Type type, bool checkParentElementContexts = false)
        {
            for (var element = this; element != null; element = checkParentElementContexts ? element.Parent : null)
            {
                var context = element.Context;
                if (context != null && (type == null || type.IsInstanceOfType(context)))
                {
                    return context;
                }
                var owner = context as IElementContextOwner;
                var inner = owner?.GetContext(type);
                if (inner != null) return inner;
                if (!checkParentElementContexts) break;
            }
            return null;
        }

        public UIElement GetAncestor(Type type)
        {
            for (var e = Parent; e != null; e = e.Parent) if (type.IsInstanceOfType(e)) return e;
            return null;
        }

        public virtual UIElement ElementFromPoint(Point point)
        {
            foreach (var child in childElements)
            {
                if (child.Rect.Contains(point)) return child.ElementFromPoint(point);
            }
            return Rect.Contains(point) ? this : null;
        }
    }

    /// <summary>A context object that knows related objects (a cell knows its row and column).</summary>
    internal interface IElementContextOwner
    {
        object GetContext(Type type);
    }

    public struct UIElementDrawParams
    {
        public UIElementDrawParams(UIElement element, Graphics graphics, Rectangle rect)
        {
            Element = element; Graphics = graphics; ElementRect = rect; AppearanceData = new AppearanceData();
        }

        public UIElement Element { get; }
        public Graphics Graphics { get; }
        public Rectangle ElementRect { get; }
        public AppearanceData AppearanceData { get; set; }
        public Rectangle ElementDrawingRect { get { return ElementRect; } }
        public UIElement ControlElement { get { var e = Element; while (e?.Parent != null) e = e.Parent; return e; } }

        public static readonly GlyphInfoBase Office2007RadioButtonGlyphInfo = new RadioButtonImageGlyphInfo(null, "Office2007RadioButton");

        public void DrawImage(Image image, Rectangle destination, Rectangle source, System.Drawing.Imaging.ImageAttributes attributes)
        {
            if (Graphics != null && image != null) Graphics.DrawImage(image, destination, source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
        }

        public void DrawImage(Image image, Rectangle destination, bool scale, System.Drawing.Imaging.ImageAttributes attributes)
        {
            if (Graphics != null && image != null) Graphics.DrawImage(image, destination, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        }

        /// <summary>
        /// The sides argument is ignored: this stub always outlines the whole rectangle and draws
        /// every style but Dotted as a solid line, while Infragistics draws only the given sides in
        /// the given border style.
        /// </summary>
        public void DrawBorders(UIElementBorderStyle style, Border3DSide sides)
        {
            if (Graphics == null || style == UIElementBorderStyle.None) return;
            var r = ElementRect; r.Width -= 1; r.Height -= 1;
            using (var pen = new Pen(AppearanceData.BorderColor.IsEmpty ? SystemColors.ControlDark : AppearanceData.BorderColor))
            {
                if (style == UIElementBorderStyle.Dotted) pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                Graphics.DrawRectangle(pen, r);
            }
        }
    }

    public class AppearanceData
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColorDisabled { get; set; }
        public Color ForeColorDisabled { get; set; }
        public Color BorderColor { get; set; }
    }

    public class UIElementEventArgs : EventArgs
    {
        public UIElementEventArgs(UIElement element) { Element = element; }
        public UIElement Element { get; }
    }

    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);
}
