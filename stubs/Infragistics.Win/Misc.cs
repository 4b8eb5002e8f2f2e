// Stand-in for the Infragistics control suite (Infragistics.Win.Misc): UltraButton is built on Button, UltraLabel on
// Label, UltraGroupBox on GroupBox and UltraPanel on Panel; their Appearance is copied onto the Windows Forms control.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public enum GroupBoxViewStyle { Default, Standard, XP, Office2003, Office2007, VisualStudio2005, HeaderLikeOffice2003Outlook }
    public enum GroupBoxBorderStyle { Default, None, Rectangular3D, RectangularSolid, RectangularInset, RaisedDark, RoundedSoft, Action }

    /// <summary>
    /// Built on the Windows Forms Button, unlike the library's UltraButton. HotTrackAppearance,
    /// PressedAppearance, ButtonStyle and the flat, theme and hot-tracking settings are only stored
    /// and change nothing that is drawn.
    /// </summary>
    public class UltraButton : Button
    {
        private readonly AppearanceHolder appearance;

        public UltraButton()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance HotTrackAppearance { get; set; } = new Appearance();
        public Appearance PressedAppearance { get; set; } = new Appearance();
        public DefaultableBoolean UseHotTracking { get; set; }
        public Size ImageSize { get; set; }
        public bool WrapText { get; set; } = true;
        public UIElementButtonStyle ButtonStyle { get; set; }
        public bool ShowFocusRect { get; set; } = true;
        public bool ShowOutline { get; set; } = true;
        public bool UseAppStyling { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }
        public new bool IsDefault { get { return base.IsDefault; } }

        /// <summary>The space between the border and the content, the same on both sides.</summary>
        public new Size Padding
        {
            get { return new Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new System.Windows.Forms.Padding(value.Width, value.Height, value.Width, value.Height); }
        }
    }

    public class UltraLabel : Label
    {
        private readonly AppearanceHolder appearance;

        public UltraLabel()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance HotTrackAppearance { get; set; } = new Appearance();
        public UIElementBorderStyle BorderStyleInner { get; set; }
        public UIElementBorderStyle BorderStyleOuter
        {
            get { return outer; }
            // Every outer style except None and Default becomes the one-line FixedSingle border,
            // whereas the library draws the chosen style. BorderStyleInner is only stored.
            set { outer = value; BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? BorderStyle.None : BorderStyle.FixedSingle; }
        }
        private UIElementBorderStyle outer;
        public Size ImageSize { get; set; }
        public bool WrapText { get; set; } = true;
        public DefaultableBoolean UseFlatMode { get; set; }
        public bool UseAppStyling { get; set; }
        public DefaultableBoolean UseHotTracking { get; set; }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }

        public new Size Padding
        {
            get { return new Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new System.Windows.Forms.Padding(value.Width, value.Height, value.Width, value.Height); }
        }
    }

    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private readonly AppearanceHolder appearance;

        public UltraGroupBox()
        {
            appearance = new AppearanceHolder(this);
            ContentPadding = new Margins(p => Padding = p);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance ContentAreaAppearance { get; set; } = new Appearance();
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        /// <summary>
        /// ViewStyle, BorderStyle and the header and content-area appearances are only stored.
        /// GroupBox draws its usual frame whatever they hold.
        /// </summary>
        public GroupBoxViewStyle ViewStyle { get; set; }
        public GroupBoxBorderStyle BorderStyle { get; set; }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }
        public bool UseAppStyling { get; set; }

        /// <summary>The space between the border and the content.</summary>
        public Margins ContentPadding { get; }
    }

    public class UltraPanel : Panel
    {
        private readonly AppearanceHolder appearance;

        public UltraPanel()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; } = new UltraWinScrollBar.ScrollBarLook();

        /// <summary>The panel's client area, where child controls go.</summary>
        public Panel ClientArea { get { return this; } }
    }
}
