// Stand-in for the Infragistics control suite (Infragistics.Win): Appearance is a plain settable object that
// tells the controls of this stand-in when it changes; they copy its colours, font and alignment onto the
// Windows Forms controls (and grid cell styles) they are built on.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class FontData
    {
        internal event EventHandler Changed;
        private DefaultableBoolean bold;

        public DefaultableBoolean Bold
        {
            get { return bold; }
            set { bold = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public string BoldAsString
        {
            get { return Bold.ToString(); }
            set { Bold = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true); }
        }

        /// <summary>The font to show: the given one, made bold or not bold as this font data says.</summary>
        internal Font ToFont(Font baseFont)
        {
            if (baseFont == null || Bold == DefaultableBoolean.Default) return baseFont;
            var style = Bold == DefaultableBoolean.True ? baseFont.Style | FontStyle.Bold : baseFont.Style & ~FontStyle.Bold;
            return style == baseFont.Style ? baseFont : new Font(baseFont, style);
        }
    }

    public abstract class AppearanceBase : IDisposable
    {
        internal event EventHandler Changed;

        /// <summary>Whether Dispose was called.</summary>
        public bool Disposed { get; private set; }

        public abstract Color BackColor { get; set; }
        public abstract Color ForeColor { get; set; }
        public abstract object Image { get; set; }
        public abstract HAlign ImageHAlign { get; set; }

        protected void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        public void Dispose() { Disposed = true; }

        public void ResetForeColor() { ForeColor = Color.Empty; }
    }

    public class Appearance : AppearanceBase
    {
        private readonly FontData fontData = new FontData();
        private Color backColor, foreColor, backColorDisabled, foreColorDisabled;
        private HAlign textHAlign;
        private object image;

        public Appearance() { fontData.Changed += (s, e) => OnChanged(); }
        public Appearance(string key) : this() { Key = key; }

        public string Key { get; set; }
        public override Color BackColor { get { return backColor; } set { backColor = value; OnChanged(); } }
        public override Color ForeColor { get { return foreColor; } set { foreColor = value; OnChanged(); } }
        public Color BackColorDisabled { get { return backColorDisabled; } set { backColorDisabled = value; OnChanged(); } }
        public Color ForeColorDisabled { get { return foreColorDisabled; } set { foreColorDisabled = value; OnChanged(); } }
        public HAlign TextHAlign { get { return textHAlign; } set { textHAlign = value; OnChanged(); } }
        public override object Image { get { return image; } set { image = value; OnChanged(); } }
        /// <summary>
        /// These properties are only stored: setting them raises no Changed, and neither ApplyTo
        /// reads them, so gradients, borders, alpha, vertical and image alignment, trimming and
        /// background images have no visible effect here, unlike Infragistics, which draws them.
        /// </summary>
        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor3DBase { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public Alpha BorderAlpha { get; set; }
        public Alpha ThemedElementAlpha { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public VAlign TextVAlign { get; set; }
        public override HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public TextTrimming TextTrimming { get; set; }
        public Image ImageBackground { get; set; }
        public ImageBackgroundStyle ImageBackgroundStyle { get; set; }
        public ImageBackgroundStretchMargins ImageBackgroundStretchMargins { get; set; }
        public FontData FontData { get { return fontData; } }

        public string TextHAlignAsString
        {
            get { return TextHAlign.ToString(); }
            set { TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value, true); }
        }

        public string TextVAlignAsString
        {
            get { return TextVAlign.ToString(); }
            set { TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value, true); }
        }

        public void ResetBackColor() { BackColor = Color.Empty; }

        /// <summary>
        /// Only the four colours, TextHAlign, Image and bold are cleared here, while Infragistics
        /// resets every appearance property. The fields are cleared without notifying, so the one
        /// Changed comes from the FontData.Bold setter. ApplyTo skips empty colours, so a control
        /// keeps the colours it was last given.
        /// </summary>
        public void Reset()
        {
            backColor = foreColor = backColorDisabled = foreColorDisabled = Color.Empty;
            textHAlign = HAlign.Default;
            image = null;
            fontData.Bold = DefaultableBoolean.Default;
        }

        /// <summary>Copies the colours and font this appearance sets onto a Windows Forms control.</summary>
        internal void ApplyTo(Control control)
        {
            if (control == null) return;
            var back = control.Enabled || BackColorDisabled.IsEmpty ? BackColor : BackColorDisabled;
            var fore = control.Enabled || ForeColorDisabled.IsEmpty ? ForeColor : ForeColorDisabled;
            if (!back.IsEmpty && (back.A == 255 || control is Label || control is Panel || control is GroupBox || control is ButtonBase)) control.BackColor = back;
            if (!fore.IsEmpty) control.ForeColor = fore;
            var font = FontData.ToFont(control.Font);
            if (!ReferenceEquals(font, control.Font)) control.Font = font;
            if (Image is Image image)
            {
                if (control is ButtonBase button) button.Image = image;
                else if (control is Label label) label.Image = image;
            }
            if (TextHAlign != HAlign.Default)
            {
                var align = TextHAlign == HAlign.Center ? ContentAlignment.MiddleCenter : TextHAlign == HAlign.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
                if (control is ButtonBase b) b.TextAlign = align;
                else if (control is Label l) l.TextAlign = align;
            }
        }

        /// <summary>Copies the colours, font and alignment this appearance sets onto a grid cell style.</summary>
        internal void ApplyTo(DataGridViewCellStyle style, Font baseFont)
        {
            if (!BackColor.IsEmpty) style.BackColor = BackColor;
            if (!ForeColor.IsEmpty) style.ForeColor = ForeColor;
            var font = FontData.ToFont(baseFont);
            if (!ReferenceEquals(font, baseFont)) style.Font = font;
            if (TextHAlign == HAlign.Center) style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            else if (TextHAlign == HAlign.Right) style.Alignment = DataGridViewContentAlignment.MiddleRight;
            else if (TextHAlign == HAlign.Left) style.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }
    }

    /// <summary>A layout's named appearances.</summary>
    public class AppearancesCollection : System.Collections.ObjectModel.Collection<Appearance>
    {
        public Appearance Add(string key)
        {
            var appearance = new Appearance(key);
            Add(appearance);
            return appearance;
        }
    }

    /// <summary>Four margins set one by one; the control they belong to is told of each change.</summary>
    public class Margins
    {
        private readonly Action<System.Windows.Forms.Padding> changed;
        private int left, top, right, bottom;

        internal Margins(Action<System.Windows.Forms.Padding> changed) { this.changed = changed; }

        public int Left { get { return left; } set { left = value; Notify(); } }
        public int Top { get { return top; } set { top = value; Notify(); } }
        public int Right { get { return right; } set { right = value; Notify(); } }
        public int Bottom { get { return bottom; } set { bottom = value; Notify(); } }

        private void Notify() { changed?.Invoke(new System.Windows.Forms.Padding(left, top, right, bottom)); }
    }

    public enum ImageBackgroundStyle { Default, Centered, Stretched, Tiled }

    /// <summary>Holds one control's appearance: applies it when it is set, when it changes and when the control is created.</summary>
    internal sealed class AppearanceHolder
    {
        private readonly Control owner;
        private Appearance appearance;

        public AppearanceHolder(Control owner)
        {
            this.owner = owner;
            owner.HandleCreated += (s, e) => Apply();
            owner.EnabledChanged += (s, e) => Apply();
        }

        public Appearance Value
        {
            get
            {
                if (appearance == null) Value = new Appearance();
                return appearance;
            }
            set
            {
                if (appearance != null) appearance.Changed -= OnChanged;
                appearance = value;
                if (appearance != null) appearance.Changed += OnChanged;
                Apply();
            }
        }

        private void OnChanged(object sender, EventArgs e) { Apply(); }

        public void Apply() { appearance?.ApplyTo(owner); }
    }

    /// <summary>The edges of a stretched background image, in pixels, that keep their size when the image is stretched.</summary>
    public class ImageBackgroundStretchMargins
    {
        public ImageBackgroundStretchMargins(int left, int top, int right, int bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}
