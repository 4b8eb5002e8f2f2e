// Stand-in for the Infragistics control suite (Infragistics.Win): tool tips (ToolTip on a Windows Forms ToolTip),
// tool tip items and infos, glyph sets, and the Office colour tables read by property name.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public interface IToolTipItem
    {
        ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault);
    }

    public class ToolTipInfo
    {
        public ToolTipInfo(Point location) { Location = location; }
        public Point Location { get; set; }
        public string ToolTipText { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
    }

    /// <summary>A tool tip shown on request over a control, built on the Windows Forms ToolTip.</summary>
    public class ToolTip : IDisposable
    {
        private readonly Control control;
        private readonly System.Windows.Forms.ToolTip tip = new System.Windows.Forms.ToolTip { ShowAlways = true };

        public ToolTip(Control control) { this.control = control; }

        public string ToolTipText { get; set; }
        public int InitialDelay { get { return tip.InitialDelay; } set { tip.InitialDelay = value; } }
        public Color BackColor { get { return tip.BackColor; } set { tip.BackColor = value; } }
        public Color ForeColor { get { return tip.ForeColor; } set { tip.ForeColor = value; } }
        public Color BorderColor { get; set; }
        public bool IsVisible { get; private set; }

        /// <summary>Shows the text at a point given in screen coordinates.</summary>
        public void Show(Point location)
        {
            if (control == null || control.IsDisposed) return;
            tip.Show(ToolTipText ?? string.Empty, control, control.PointToClient(location));
            IsVisible = true;
        }

        public void Show() { Show(Cursor.Position); }

        public void Hide()
        {
            if (control != null && !control.IsDisposed) tip.Hide(control);
            IsVisible = false;
        }

        public void Dispose() { tip.Dispose(); }
    }

    /// <summary>A set of check box or radio button glyphs; the glyph is as wide as the image is high.</summary>
    public abstract class GlyphInfoBase
    {
        public static readonly Size DefaultGlyphSize = new Size(13, 13);

        protected GlyphInfoBase(Image image, string name)
        {
            Image = image;
            Name = name;
        }

        public Image Image { get; }
        public string Name { get; }
        public Size GlyphSize { get { return Image == null ? DefaultGlyphSize : new Size(Image.Height, Image.Height); } }
    }

    public class CheckBoxImageGlyphInfo : GlyphInfoBase
    {
        public CheckBoxImageGlyphInfo(Image image, string name) : base(image, name) { }
    }

    public class RadioButtonImageGlyphInfo : GlyphInfoBase
    {
        public RadioButtonImageGlyphInfo(Image image, string name) : base(image, name) { }
    }

    /// <summary>The colours of an Office look, read by property name.</summary>
    public abstract class MicrosoftColorTable
    {
        public abstract Color SeparatorLight { get; }
        public abstract Color PopupMenuToolOpenGradientDark { get; }
        public abstract Color DockAreaGradientLight { get; }
        public abstract Color DockAreaGradientDark { get; }
        public abstract Color ToolbarCornerShadowLight { get; }
        public abstract Color ToolbarGradientLight { get; }
        public abstract Color ToolbarGradientDark { get; }
        public abstract Color TaskPaneScrollButtonBorder { get; }
    }

    /// <summary>The Office 2003 colours, taken from the system colours of this machine.</summary>
    public class Office2003ColorTable : MicrosoftColorTable
    {
        public static readonly Office2003ColorTable Colors = new Office2003ColorTable();

        public override Color SeparatorLight { get { return SystemColors.ControlLightLight; } }
        public override Color PopupMenuToolOpenGradientDark { get { return SystemColors.ControlDark; } }
        public override Color DockAreaGradientLight { get { return SystemColors.ControlLightLight; } }
        public override Color DockAreaGradientDark { get { return SystemColors.Control; } }
        public override Color ToolbarCornerShadowLight { get { return SystemColors.ControlLight; } }
        public override Color ToolbarGradientLight { get { return SystemColors.ControlLightLight; } }
        public override Color ToolbarGradientDark { get { return SystemColors.ControlDark; } }
        public override Color TaskPaneScrollButtonBorder { get { return SystemColors.ControlDark; } }
    }

    /// <summary>The Visual Studio 2005 colours, taken from the system colours of this machine.</summary>
    public class VisualStudio2005ColorTable : MicrosoftColorTable
    {
        public static readonly VisualStudio2005ColorTable Colors = new VisualStudio2005ColorTable();

        public override Color SeparatorLight { get { return SystemColors.ControlLight; } }
        public override Color PopupMenuToolOpenGradientDark { get { return SystemColors.Control; } }
        public override Color DockAreaGradientLight { get { return SystemColors.Control; } }
        public override Color DockAreaGradientDark { get { return SystemColors.Control; } }
        public override Color ToolbarCornerShadowLight { get { return SystemColors.ControlLight; } }
        public override Color ToolbarGradientLight { get { return SystemColors.Control; } }
        public override Color ToolbarGradientDark { get { return SystemColors.ControlDark; } }
        public override Color TaskPaneScrollButtonBorder { get { return SystemColors.ControlDarkDark; } }
    }
}
