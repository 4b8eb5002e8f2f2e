using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Win32;

namespace Ixdalin.HostApplication.Gui
{

/// <summary>
/// UltraIxdalinForm is an UltraForm with a flat design.
/// According to the official Microsoft CTP for themed applications every element of the non client area must be painted by the according theme.
/// Windows Vista UI Guidelines said it is not good to 'simulate' themed drawing, but we are ignoring that for now.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public class UltraIxdalinForm : IxdalinForm
{
    /// <summary>
    /// Height of the restyled caption bar. Used if not explicitly specified.
    /// </summary>
    public const Int32 CAPTION_HEIGHT_DEFAULT = 32;
    /// <summary>
    /// Width of the invisible borders between the edge of the form and the caption and client area.
    /// </summary>
    public const Int32 BORDER_SIZE_DEFAULT = 4;

    /// <summary>
    /// The font family used for the caption buttons.
    /// </summary>
    private const String BUTTON_FONT_FAMILY = "Webdings";
    /// <summary>
    /// The text used for the "Minimize" caption button.
    /// </summary>
    private const String BUTTON_TEXT_MINIMIZE = "0";
    /// <summary>
    /// The text used for the "Maximize" caption button.
    /// </summary>
    public const String BUTTON_TEXT_MAXIMIZE = "1";
    /// <summary>
    /// The text used for the "Restore" caption button.
    /// </summary>
    public const String BUTTON_TEXT_RESTORE = "2";
    /// <summary>
    /// The text used for the "Close" caption button.
    /// </summary>
    private const String BUTTON_TEXT_CLOSE = "r";
    /// <summary>
    /// The font size used for the caption buttons.
    /// </summary>
    private const Single BUTTON_FONT_SIZE = 11.0F;
    /// <summary>
    /// The font style used for the caption buttons.
    /// </summary>
    private const System.Drawing.FontStyle BUTTON_FONT_STYLE = FontStyle.Regular;
    /// <summary>
    /// The default width of a caption button.
    /// </summary>
    private const Int32 BUTTON_WIDTH = 46;
    /// <summary>
    /// The default height of a caption button.
    /// </summary>
    private const Int32 BUTTON_HEIGHT_MAX = CAPTION_HEIGHT_DEFAULT;
    /// <summary>
    /// The font used for the caption buttons.
    /// </summary>
    private static readonly Font buttonFont = new Font(BUTTON_FONT_FAMILY, BUTTON_FONT_SIZE, BUTTON_FONT_STYLE);

    /// <summary>
    /// The caption button used to minimize to form.
    /// </summary>
    private readonly Button minimizeButton;
    /// <summary>
    /// The caption button used to maximize the form. If the form is maximized, this button will restore the form's previous state.
    /// </summary>
    private readonly Button maximizeOrRestoreButton;
    /// <summary>
    /// The caption button used to close the form.
    /// </summary>
    private readonly Button closeButton;

    /// <summary>
    /// Should the form's controls be reparented to another container to prevent accidental moving?
    /// </summary>
    private bool reparentControls;
    /// <summary>
    /// Whether the form should be rendered as IXDALIN-specific.
    /// </summary>
    private bool isRestyled = true;
    /// <summary>
    /// Flag that indicates if the form was already loaded.
    /// </summary>
    private bool alreadyLoaded;

    /// <summary>
    /// The height of the restyled caption bar.
    /// </summary>
    private Int32 captionHeight = CAPTION_HEIGHT_DEFAULT;
    /// <summary>
    /// The width of the invisible borders between the edge of the form and the caption and client area.
    /// </summary>
    private Int32 borderSize = BORDER_SIZE_DEFAULT;
    /// <summary>
    /// The container that holds all controls that are displayed below the window titlebar.
    /// </summary>
    private Control container;
    /// <summary>
    /// The background color of the window titlebar when the form is active.
    /// </summary>
    private Color activeCaptionBackColor;
    /// <summary>
    /// The foreground color of the window titlebar and buttons when the form is active.
    /// </summary>
    private Color activeCaptionForeColor;
    /// <summary>
    /// The foreground color of the window border when the form is active.
    /// </summary>
    private Color activeBorderColor;
    /// <summary>
    /// The background color of the window titlebar when the form is inactive.
    /// </summary>
    private Color inactiveCaptionBackColor;
    /// <summary>
    /// The foreground color of the window titlebar and buttons when the form is inactive.
    /// </summary>
    private Color inactiveCaptionForeColor;
    /// <summary>
    /// The foreground color of the window border when the form is inactive.
    /// </summary>
    private Color inactiveBorderColor;

    /// <summary>
    /// The brush used to paint the window titlebar when the form is active.
    /// </summary>
    private Brush activeCaptionBackBrush;
    /// <summary>
    /// The brush used to paint the window titlebar and buttons when the form is active.
    /// </summary>
    private Brush activeCaptionForeBrush;
    /// <summary>
    /// The brush used to paint the window border when the form is active.
    /// </summary>
    private Brush activeBorderBackBrush;
    /// <summary>
    /// The pen used to paint the window border when the form is active.
    /// </summary>
    private Pen activeBorderBackPen;
    /// <summary>
    /// The brush used to paint the window titlebar when the form is inactive.
    /// </summary>
    private Brush inactiveCaptionBackBrush;
    /// <summary>
    /// The brush used to paint the window titlebar and buttons when the form is inactive.
    /// </summary>
    private Brush inactiveCaptionForebrush;
    /// <summary>
    /// The brush used to paint the window border when the form is inactive.
    /// </summary>
    private Brush inactiveBorderBackBrush;
    /// <summary>
    /// The pen used to paint the window border when the form is inactive.
    /// </summary>
    private Pen inactiveBorderBackPen;

    /// <summary>
    /// Creates the buttons that are added to the form's titlebar.
    /// </summary>
    public static void CreateTitlebarButtons(out Button minimizeButton, out Button maximizeOrRestoreButton, out Button closeButton)
    {
      // create and initialize buttons
      minimizeButton = new Button
      {
        Anchor = AnchorStyles.Top | AnchorStyles.Right,
        Size = new Size(BUTTON_WIDTH, BUTTON_HEIGHT_MAX),
        FlatStyle = FlatStyle.Flat,
        Padding = new Padding(),
        Font = buttonFont,
        Text = BUTTON_TEXT_MINIMIZE,
        TabStop = false,
        Tag = AppearanceExtensions.IGNORE
      };
      maximizeOrRestoreButton = new Button {
        Anchor = AnchorStyles.Top | AnchorStyles.Right,
        Size = new Size(BUTTON_WIDTH, BUTTON_HEIGHT_MAX),
        FlatStyle = FlatStyle.Flat,
        Padding = new Padding(),
        Font = buttonFont,
        Text = BUTTON_TEXT_MAXIMIZE,
        TabStop = false,
        Tag = AppearanceExtensions.IGNORE
      };
      closeButton = new Button {
        Anchor = AnchorStyles.Top | AnchorStyles.Right,
        Size = new Size(BUTTON_WIDTH, BUTTON_HEIGHT_MAX),
        FlatStyle = FlatStyle.Flat,
        Padding = new Padding(),
        Font = buttonFont,
        Text = BUTTON_TEXT_CLOSE,
        TabStop = false,
        Tag = AppearanceExtensions.IGNORE
      };

      // remove the buttons' borders
      minimizeButton.FlatAppearance.BorderSize = 0;
      maximizeOrRestoreButton.FlatAppearance.BorderSize = 0;
      closeButton.FlatAppearance.BorderSize = 0;

      // make the buttons transparent so that the non-client area shows through
      minimizeButton.BackColor = Color.Transparent;
      maximizeOrRestoreButton.BackColor = Color.Transparent;
      closeButton.BackColor = Color.Transparent;

      // Without an application or appearance, the buttons keep only the flat, transparent styling
      // set above.
      Api.Appearance appearance = GuiHost.GuiHost.Application?.Appearance;
      if (appearance != null)
      {
        // add additional look-specific styling to the buttons
        minimizeButton.FlatAppearance.MouseOverBackColor = appearance["WindowTitleButtonHoverBackground"];
        minimizeButton.FlatAppearance.MouseDownBackColor = appearance["WindowTitleButtonPressedBackground"];
        maximizeOrRestoreButton.FlatAppearance.MouseOverBackColor = appearance["WindowTitleButtonHoverBackground"];
        maximizeOrRestoreButton.FlatAppearance.MouseDownBackColor = appearance["WindowTitleButtonPressedBackground"];
        closeButton.FlatAppearance.MouseOverBackColor = appearance["WindowTitleCloseButtonHoverBackground"];
        closeButton.FlatAppearance.MouseDownBackColor = appearance["WindowTitleCloseButtonPressedBackground"];
      }
    }

    /// <summary>
    /// Calculates the size of a form when it is maximized.
    /// </summary>
    /// <param name="form">The form to be maximized.</param>
    public static Rectangle CalculateMaximizedBounds(Form form)
    {
      Screen currentScreen = Screen.FromControl(form);
      // MaximizedBounds is expressed relative to the screen's own origin. For example, a screen at
      // (1920, 0) with a working area of (1920, 40, 1920, 1040) gives (0, 40, 1920, 1040). This
      // keeps the borderless form inside the working area when maximized.
      return new Rectangle(currentScreen.WorkingArea.Left - currentScreen.Bounds.Left,
                           currentScreen.WorkingArea.Top - currentScreen.Bounds.Top,
                           currentScreen.WorkingArea.Width, currentScreen.WorkingArea.Height);
    }

    /// <summary>
    /// Shows a context menu if the alt+space shortcut was detected.
    /// </summary>
    /// <param name="container">The container that receives the shortcut.</param>
    /// <param name="msg">The keyboard message received by the form.</param>
    /// <param name="keyData">The key combination of the received shortcut.</param>
    public static Boolean ProcessCmdKeyImpl(Control container, ref Message msg, Keys keyData)
    {
      // Only the exact Alt+Space combination matches; adding Ctrl or Shift falls through.
      if (keyData == (Keys.Space | Keys.Alt))
      {
        SystemMenuProvider systemMenuProvider = new SystemMenuProvider(container);
        systemMenuProvider.Show();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Draws the form's icon to the caption bar.
    /// </summary>
    /// <param name="form">The form receiving the paint event.</param>
    /// <param name="paintEventArgs">The paint event's args.</param>
    /// <param name="offset">The left border of the area where the icon can be drawn.</param>
    /// <returns>The width in DIPs that is occupied by the icon.</returns>
    public static Int32 DrawIcon(IxdalinForm form, PaintEventArgs paintEventArgs, Int32 offset)
    {
      if (form.ShowIcon && (form.Icon != null))
      {
        // The icon is 16x16, inset 2 pixels, and centred on CAPTION_HEIGHT_DEFAULT rather than
        // CaptionHeight: (32 - 16) / 2 = 8.
        Rectangle location = new Rectangle(offset + 2,
          (CAPTION_HEIGHT_DEFAULT - 16) / 2,
          16,
          16);
        // A Win32Exception while drawing is swallowed. The 24-pixel slot is still returned, so the
        // caption text position does not change.
        try
        {
          // for some reason, DrawIcon will take PictureBoxSizeMode into account when retrieving the icon's size,
          // and it will will ignore nominal icon sizes (16x16, 32x32 etc) when retrieving it.
          // this *will* make form icons with a size other than 16x16 look odd, since they'll be scaled down to 16x16.
          using (Icon icon = new Icon(form.Icon, 16, 16))
          {
            paintEventArgs.Graphics.DrawIconUnstretched(icon, location);
          }
        }
        catch (Win32Exception)
        {
          // something went wrong with Icon.DrawIcon. 
        }
        // 24 = 2 inset + 16 icon + 6 gap. It returns 0 when there is no icon, so the text then
        // starts at the plain offset.
        return 24;
      }
      return 0;
    }

    /// <summary>
    /// Gets the container that holds all controls that are displayed below the window titlebar.
    /// </summary>
    protected Control ContainerControl
    {
      get { return container; }
    }

    [Category("Window Style")]
    public Boolean CanMove { get; set; } = true;

    [Category("Window Style")]
    public Boolean CanSize { get; set; } = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="UltraIxdalinForm"/> class, reparenting controls added at design time into a separate container.
    /// </summary>
    public UltraIxdalinForm()
      : this(true, true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UltraIxdalinForm"/> class.
    /// </summary>
    /// <param name="reparentControls">Does the form's controls need to be reparented to another container to prevent accidental moving?</param>
    ///
    public UltraIxdalinForm(Boolean reparentControls)
      : this(reparentControls, true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UltraIxdalinForm"/> class.
    /// </summary>
    /// <param name="reparentControls">Does the form's controls need to be reparented to another container to prevent accidental moving?</param>
    /// <param name="isRestyled">Does the form need to be rendered using a IXDALIN-specific style?</param>
    public UltraIxdalinForm(Boolean reparentControls, Boolean isRestyled)
    {
      // initialize members
      this.reparentControls = reparentControls;
      this.isRestyled = isRestyled;

      if (this.isRestyled)
      {
        // The base property is set directly because the hiding FormBorderStyle setter ignores
        // values while the form is restyled.
        base.FormBorderStyle = FormBorderStyle.None;
      }
      // 138 = 3 * 46, the width of the three caption buttons; 64 is twice the default caption
      // height.
      MinimumSize = new Size(138, 64);        // make sure the caption bar has room for the icon and buttons
      DoubleBuffered = true;                  // avoid flickering on resize and reposition
      AutoScaleMode = AutoScaleMode.None;     // disable AutoScaleMode because it has issues with nesting

      // initialize appearance with default colors
      ActiveCaptionBackColor = SystemColors.ActiveCaption;
      ActiveCaptionForeColor = SystemColors.ActiveCaptionText;
      ActiveBorderColor = SystemColors.ActiveBorder;
      InactiveCaptionBackColor = SystemColors.InactiveCaption;
      InactiveCaptionForeColor = SystemColors.InactiveCaptionText;
      InactiveBorderColor = SystemColors.InactiveBorder;

      // create buttons
      UltraIxdalinForm.CreateTitlebarButtons(out minimizeButton, out maximizeOrRestoreButton, out closeButton);
      // attach event handler for caption buttons
      minimizeButton.Click += OnMinimizeButtonClick;
      maximizeOrRestoreButton.Click += OnMaximizeOrRestoreButtonClick;
      closeButton.Click += OnCloseButtonClick;

      MouseUp += OnMouseUp;
    }

    /// <summary>
    /// Gets a value indicating whether the form is active.
    /// </summary>
    public new Boolean Active { get; private set; }

    /// <summary>
    /// Hides the form's non-client area.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("UltraIxdalinForm.FormBorderStyle is not supported. Use UltraIxdalinForm.CanSize, UltraIxdalinForm.MinimizeBox and UltraIxdalinForm.MaximizeBox to style the form.", false)]
    public new FormBorderStyle FormBorderStyle
    {
      get
      {
        if (!isRestyled)
        {
          return base.FormBorderStyle;
        }
        // A restyled form always reports None, and the setter has no effect on it.
        return FormBorderStyle.None;
      }
      set
      {
        if (!isRestyled)
        {
          base.FormBorderStyle = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the height of the caption bar.
    /// </summary>
    [Category("Appearance")]
    public Int32 CaptionHeight
    {
      get { return captionHeight; }
      set
      {
        // Negative heights are rejected. Zero is accepted and removes the painted caption, leaving
        // only a border strip.
        if ((captionHeight != value) && (value >= 0))
        {
          captionHeight = value;

          // update position and size of the container
          SuspendLayout();
          // UpdateContainer does nothing until OnLoad has created the container, so changes made
          // before load only affect painting.
          UpdateContainer();
          ResumeLayout();

          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the width of the invisible borders between the edge of the form and the caption and client area.
    /// </summary>
    [Category("Appearance")]
    public Int32 BorderSize
    {
      get { return borderSize; }
      set
      {
        if ((borderSize != value) && (value >= 0))
        {
          borderSize = value;

          // update position and size of the container
          SuspendLayout();
          UpdateContainer();
          ResumeLayout();
          Invalidate();
        }
      }
    }

    private Boolean thinBorder = true;
    /// <summary>
    /// Gets or sets whether a border should be drawn as a border around the window.
    /// </summary>
    [Category("Window Style")]
    public Boolean ThinBorder
    {
      get { return thinBorder; }
      set
      {
        if (thinBorder != value)
        {
          thinBorder = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the background color of the window titlebar when the form is active.
    /// </summary>
    [Category("Appearance")]
    public Color ActiveCaptionBackColor
    {
      get { return activeCaptionBackColor; }
      set
      {
        if (activeCaptionBackColor != value)
        {
          activeCaptionBackColor = value;
          // The colour and its brush are updated together because painting reads only the brushes.
          activeCaptionBackBrush = new SolidBrush(value);
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the foreground color of the window titlebar and buttons when the form is active.
    /// </summary>
    [Category("Appearance")]
    public Color ActiveCaptionForeColor
    {
      get { return activeCaptionForeColor; }
      set
      {
        if (activeCaptionForeColor != value)
        {
          activeCaptionForeColor = value;
          activeCaptionForeBrush = new SolidBrush(value);
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Gets or sets the foreground color of the window border when the form is active.
    /// </summary>
    [Category("Appearance")]
    public Color ActiveBorderColor
    {
      get { return activeBorderColor; }
      set
      {
        if (activeBorderColor != value)
        {
          activeBorderColor = value;
          activeBorderBackBrush = new SolidBrush(value);
          activeBorderBackPen = new Pen(value);
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Gets or sets the background color of the window titlebar when the form is inactive.
    /// </summary>
    [Category("Appearance")]
    public Color InactiveCaptionBackColor
    {
      get { return inactiveCaptionBackColor; }
      set
      {
        if (inactiveCaptionBackColor != value)
        {
          inactiveCaptionBackColor = value;
          inactiveCaptionBackBrush = new SolidBrush(value);
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Gets or sets the foreground color of the window titlebar and buttons when the form is inactive.
    /// </summary>
    [Category("Appearance")]
    public Color InactiveCaptionForeColor
    {
      get { return inactiveCaptionForeColor; }
      set
      {
        if (inactiveCaptionForeColor != value)
        {
          inactiveCaptionForeColor = value;
          inactiveCaptionForebrush = new SolidBrush(value);
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Gets or sets the foreground color of the window border when the form is inactive.
    /// </summary>
    [Category("Appearance")]
    public Color InactiveBorderColor
    {
      get { return inactiveBorderColor; }
      set
      {
        if (inactiveBorderColor != value)
        {
          inactiveBorderColor = value;
          inactiveBorderBackBrush = new SolidBrush(value);
          inactiveBorderBackPen = new Pen(value);
          Invalidate();
        }
      }
    }
    /// <summary>
    /// Shows or hides the minimize button on the titlebar.
    /// </summary>
    [Category("Window Style")]
    public new Boolean MinimizeBox
    {
      get { return base.MinimizeBox; }
      set
      {
        base.MinimizeBox = value;
        // The base flag and the button visibility are kept in step. MaximizeBox also gates the
        // SC_MAXIMIZE filter in WndProc.
        minimizeButton.Visible = value;
      }
    }
    /// <summary>
    /// Shows or hides the maximize button on the titlebar.
    /// </summary>
    [Category("Window Style")]
    public new Boolean MaximizeBox
    {
      get { return base.MaximizeBox; }
      set
      {
        base.MaximizeBox = value;
        maximizeOrRestoreButton.Visible = value;
      }
    }
    /// <summary>
    /// Shows or hides the close button on the titlebar.
    /// </summary>
    [Category("Window Style")]
    public Boolean CloseBox
    {
      get { return closeBox; }
      set
      {
        // Form has no base close-box flag, so this only controls the button's visibility.
        closeBox = value;
        closeButton.Visible = value;
      }
    }

    private Boolean closeBox = true;

    /// <inheritdoc />
    protected override void OnAppearanceChanged(Api.Appearance appearance)
    {
      // A form that is not restyled ignores appearance changes entirely.
      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }
      // apply current appearance to form
      ApplyAppearance(appearance);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }
      // this can get called multiple times because form and container get reparented
      if (alreadyLoaded)
      {
        return;
      }

      // mark as loaded to avoid this being run multiple times
      alreadyLoaded = true;

      // we don't do anything in the designer
      if (DesignMode == false)
      {
        // only create single container if requested or the form does not hold exactly one control
        reparentControls |= this.Controls.Count != 1;

        // we have to use System.Windows.Forms.ContainerControl here because most of UltraForm's layouting eigenheiten get in the way
        container = reparentControls ? new ContainerControl() : Controls[0];
        // Docking is cleared because UpdateContainer sets the bounds explicitly. The four-way
        // anchor keeps the container following form resizes afterwards.
        container.Dock = DockStyle.None;
        container.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

        // move controls to the invisible container
        SuspendLayout();
        UpdateContainer();
        if (reparentControls)
        {
          MoveControlsToContainer();
        }
        // add buttons to the form
        AddButtonsToForm();
        Api.Appearance appearance = GuiHost.GuiHost.Application?.Appearance;
        if (appearance != null)
        {
          ApplyAppearance(appearance);
        }
        ResumeLayout();
      }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Activated"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);

      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }
      Active = true;
      Invalidate();
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Deactivate"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnDeactivate(EventArgs e)
    {
      base.OnDeactivate(e);

      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }
      Active = false;
      Invalidate();
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.TextChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);

      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }

      Invalidate();
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.SizeChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }
      // update maximize button text on maximize
      maximizeOrRestoreButton.Text = WindowState == FormWindowState.Maximized ? BUTTON_TEXT_RESTORE : BUTTON_TEXT_MAXIMIZE;

      // update maximize button position on maximize
      if (WindowState == FormWindowState.Maximized)
      {
        // Called so that MaximizedBounds is refreshed once the form is maximized. Because it goes
        // through base.OnLocationChanged, LocationChanged handlers also run here.
        OnLocationChanged(e);
        Invalidate();
      }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.LocationChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);

      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }
      // update maximized bounds on location changed
      if (CanSize)
      {
        // Recomputed on every move so that maximizing uses the working area of the screen the form
        // is currently on.
        MaximizedBounds = UltraIxdalinForm.CalculateMaximizedBounds(this);
      }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);

      if (!isRestyled)
      {
        // paint only if that's what we want
        return;
      }

      // In the designer only the base background is painted.
      if (!DesignMode)
      {
        // access border and caption styling depending on form state
        Brush captionBackColorBrush = Active ? activeCaptionBackBrush : inactiveCaptionBackBrush;
        Color captionForeBackColor = Active ? ActiveCaptionForeColor : InactiveCaptionForeColor;
        Brush borderBackBackBrush = Active ? activeBorderBackBrush : inactiveBorderBackBrush;
        Pen borderBackBackPen = Active ? activeBorderBackPen : inactiveBorderBackPen;

        // draw caption over the area reserved for borders to avoid borders between caption and client area
        Int32 topBorderHeight = Math.Max(captionHeight, borderSize);
        // draw captionbar
        if (captionHeight > borderSize)
        {
          e.Graphics.FillRectangle(captionBackColorBrush, new Rectangle(0, 0, Width, captionHeight));
        }
        // draw border around caption bar
        else if (!thinBorder)
        {

          e.Graphics.FillRectangle(borderBackBackBrush, new Rectangle(0,
            0,
            Width,
            borderSize));
        }
        // draw other border lines
        if (!thinBorder)
        {

          e.Graphics.FillRectangle(borderBackBackBrush, new Rectangle(0,
            topBorderHeight,
            borderSize,
            Height - borderSize));
          e.Graphics.FillRectangle(borderBackBackBrush, new Rectangle(Width - borderSize,
            topBorderHeight,
            borderSize,
            Height - borderSize));
          // The bottom strip runs between the two side strips, so its width is Width - 2 *
          // borderSize.
          e.Graphics.FillRectangle(borderBackBackBrush, new Rectangle(borderSize,
            Height - borderSize,
            Width - borderSize * 2,
            borderSize));
        }

        if (captionHeight > borderSize)
        {
          // draw icon
          Int32 offset = 6;
          offset += UltraIxdalinForm.DrawIcon(this, e, offset);

          // draw caption
          Rectangle captionRectangle = new Rectangle(offset,
                                                     0,
                                                     Width,
                                                     captionHeight);
          // The caption rectangle is passed as the clip rectangle so overrides know where the text
          // may start.
          OnPaintCaption(new PaintEventArgs(e.Graphics, captionRectangle));
        }

        // draw a border around the window if thin border is activated
        if (thinBorder && WindowState != FormWindowState.Maximized)
        {
          // GDI+ DrawRectangle covers width + 1 pixels, so Width - 1 keeps the right and bottom
          // lines inside the form.
          e.Graphics.DrawRectangle(borderBackBackPen, new Rectangle(0,
                                                                   0,
                                                                   Width - 1,
                                                                   Height - 1));
        }

        // update caption button colors
        minimizeButton.ForeColor = captionForeBackColor;
        maximizeOrRestoreButton.ForeColor = captionForeBackColor;
        closeButton.ForeColor = captionForeBackColor;
      }
    }

    /// <summary>
    /// Draws the form's caption.
    /// </summary>
    /// <param name="e">The paint event arguments of the underlying OnPaintBackground event.</param>
    protected virtual void OnPaintCaption(PaintEventArgs e)
    {
      SizeF captionSize = e.Graphics.MeasureString(Text, Font);
      // The text is vertically centred with a 2-pixel downward nudge. For example, a caption of 32
      // and a text height of 15 give 8.5 + 2 = 10.5.
      Single captionTop = (captionHeight - captionSize.Height) / 2 + 2;

      Brush captionForeColorBrush = Active ? activeCaptionForeBrush : inactiveCaptionForebrush;

      e.Graphics.DrawString(Text, Font, captionForeColorBrush, new PointF(e.ClipRectangle.Left, captionTop));
    }

    /// <summary>
    /// Sets the size of the client area of the form.
    /// </summary>
    /// <param name="width">The desired client area width, in pixels.</param>
    /// <param name="height">The desired client area height, in pixels.</param>
    protected override void SetClientSizeCore(int width, int height)
    {
      if (isRestyled && !DesignMode)
      {
        // update size to accommodate borders
        width += BorderSize * 2;
        // Adds the painted frame to the requested client size. With the defaults, a request of
        // (400, 300) becomes (408, 336): 4 + 4 horizontally, and 32 for the caption plus 4 at the
        // bottom vertically.
        height += Math.Max(CaptionHeight, BorderSize) + BorderSize;
      }

      // pass size to base
      base.SetClientSizeCore(width, height);
    }

    /// <summary>
    /// Updates the container's size. Usually called when the appearance changes.
    /// </summary>
    private void UpdateContainer()
    {
      if (container == null)
      {
        return;
      }

      // The container fills the area inside the borders and below the caption. With the defaults,
      // an 800x600 form gives bounds (4, 32, 792, 564).
      Int32 topOffset = Math.Max(captionHeight, borderSize);
      container.Bounds = new Rectangle(borderSize,
                                       topOffset,
                                       Width - (borderSize * 2),
                                       Height - topOffset - borderSize);
    }

    /// <summary>
    /// Moves all direct child controls into the container to avoid accidental window dragging.
    /// </summary>
    private void MoveControlsToContainer()
    {
      // The children are copied first because moving a control out of Controls while enumerating
      // Controls would change the collection mid-loop.
      List<Control> childControls = new List<Control>();

      // keep track of buttons and move controls
      foreach (Control child in Controls)
      {
        childControls.Add(child);
      }

      // keep track of accept and cancel buttons assigned to the form
      IButtonControl acceptButton = AcceptButton;
      IButtonControl cancelButton = CancelButton;

      // move controls to the invisible container
      Controls.Clear();
      foreach (Control control in childControls)
      {
        container.Controls.Add(control);
      }

      // set accept and cancel buttons from child control to form so that keyboard events are handled properly
      AcceptButton = acceptButton;
      CancelButton = cancelButton;

      // add container to form
      Controls.Add(container);
    }

    /// <summary>
    /// Position and add system buttons to form.
    /// </summary>
    private void AddButtonsToForm()
    {
      // update button size to match customizable caption height
      Int32 buttonHeight = Math.Min(CaptionHeight - BorderSize, BUTTON_HEIGHT_MAX);
      minimizeButton.Size = new Size(BUTTON_WIDTH, buttonHeight);
      maximizeOrRestoreButton.Size = new Size(BUTTON_WIDTH, buttonHeight);
      closeButton.Size = new Size(BUTTON_WIDTH, buttonHeight);

      // position buttons
      Int32 buttonTop = BorderSize;
      // Buttons sit flush against the inside of the right border. On an 800-pixel form the
      // minimize, maximize and close buttons start at x = 650, 700 and 750.
      Int32 buttonLeft = Width - BorderSize;
      minimizeButton.Location = new Point(buttonLeft - 3 * BUTTON_WIDTH, buttonTop);
      maximizeOrRestoreButton.Location = new Point(buttonLeft - 2 * BUTTON_WIDTH, buttonTop);
      closeButton.Location = new Point(buttonLeft - 1 * BUTTON_WIDTH, buttonTop);

      // match button margin to window border size
      Padding buttonMargin = new Padding(0,0,0, BorderSize);
      minimizeButton.Padding = buttonMargin;
      maximizeOrRestoreButton.Padding = buttonMargin;
      closeButton.Padding = buttonMargin;

      // add buttons to form
      Controls.Add(minimizeButton);
      Controls.Add(maximizeOrRestoreButton);
      Controls.Add(closeButton);
    }

    /// <summary>
    /// Applies the specified appearance to the form.
    /// </summary>
    /// <param name="appearance">The appearance to be applied.</param>
    private void ApplyAppearance(Api.Appearance appearance)
    {
      appearance.ApplyTo(this);
      appearance.ApplyToTitlebarButtons(minimizeButton, maximizeOrRestoreButton, closeButton);
    }

    /// <summary>
    /// Called when the minimize button was clicked.
    /// </summary>
    /// <param name="sender">The caption button.</param>
    /// <param name="e">The click event data.</param>
    private void OnMinimizeButtonClick(Object sender, EventArgs e)
    {
      WindowState = FormWindowState.Minimized;
    }

    /// <summary>
    /// Called when the maximize button was clicked.
    /// </summary>
    /// <param name="sender">The caption button.</param>
    /// <param name="e">The click event data.</param>
    private void OnMaximizeOrRestoreButtonClick(Object sender, EventArgs e)
    {
      // Toggles between Normal and Maximized; a minimized form goes to Maximized.
      WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
    }

    /// <summary>
    /// Called when the close button was clicked.
    /// </summary>
    /// <param name="sender">The caption button.</param>
    /// <param name="e">The click event data.</param>
    private void OnCloseButtonClick(Object sender, EventArgs e)
    {
      Close();
    }

    private void OnMouseUp(Object sender, MouseEventArgs e)
    {
      // Only a right-button release within the caption band (y from 0 to CaptionHeight) opens the
      // system menu.
      if (((e.Button & MouseButtons.Right) != 0)
      & (e.Y <= CaptionHeight))
      {
        OpenSystemMenu(e.X, e.Y);
      }
    }

    private void OpenSystemMenu(Int32 x, Int32 y)
    {
      // Packs client coordinates as x in the low word and y in the high word. For example, (120,
      // 15) gives 120 + 15 * 65536 = 983160.
      Int32 lParam = x + y * 65536;
      User.SendMessage(Handle, (UInt32)WM.WM_SYSMENU, IntPtr.Zero, new IntPtr(lParam));
    }

    /// <summary>
    /// WndProc for restyling the client and non-client area.
    /// </summary>
    protected override void WndProc(ref Message message)
    {
      // A form that is not restyled gets no custom hit testing or maximize filtering at all.
      if (!isRestyled)
      {
        // paint only if that's what we want
        base.WndProc(ref message);
        return;
      }
      if (message.Msg == (int) WM.WM_SYSCOMMAND)
      {
        // surpress maximization if the form is not sizable natively
        if (((message.WParam.ToInt32() & 0xfff0) == (int) SC.SC_MAXIMIZE) && (!CanSize || !MaximizeBox))
        {
          // ignore this message
          return;
        }
      }
      else if (message.Msg == (int) WM.WM_NCHITTEST)
      {
        // WM_NCHITTEST packs the cursor's screen position into lParam, X in the low 16 bits and Y
        // in the high 16 bits; Point(Int32) splits it the same way.
        Int32 pointAsInt32 = message.LParam.ToInt32();
        Point pointInScreenCoords = new Point(pointAsInt32);

        // calculate coordinates in client space
        int x = pointInScreenCoords.X - Left;
        int y = pointInScreenCoords.Y - Top;

        // calculate hit test areas
        bool atLeft = x <= borderSize;                                   // left border
        bool atTop = y <= borderSize;                                    // top border
        bool atRight = x >= Width - borderSize;                          // right border
        bool atBottom = y >= Height - borderSize;                        // bottom border
        // A maximized form reports no border hits, so its edges cannot be used for resizing.
        bool borders = WindowState != FormWindowState.Maximized && (atLeft | atTop | atRight | atBottom);
        // Hit-test messages reach the form only where no child window covers the point, so the
        // caption buttons get their own clicks even though they lie inside this band.
        bool isCaption = !borders && y <= captionHeight;                 // caption
        // determine window mode result
        int hitValue = (int)HT.HTCLIENT;                                       // client area
        if (borders)
        {
          if (CanSize)
          {
            // all non-client hit test results are only used if the form can be affected
            if (atTop && atLeft)
            {
              hitValue = (int)HT.HTTOPLEFT;       // top left corner
            }
            else if (atTop && atRight)
            {
              hitValue = (int)HT.HTTOPRIGHT;      // top right corner
            }
            else if (atBottom && atLeft)
            {
              hitValue = (int)HT.HTBOTTOMLEFT;    // bottom left corner
            }
            else if (atBottom && atRight)
            {
              hitValue = (int)HT.HTBOTTOMRIGHT;   // bottom right corner
            }
            else if (atLeft)
            {
              hitValue = (int)HT.HTLEFT;          // left border
            }
            else if (atRight)
            {
              hitValue = (int)HT.HTRIGHT;         // right border
            }
            else if (atTop)
            {
              hitValue = (int)HT.HTTOP;           // top border
            }
            else if (atBottom)
            {
              hitValue = (int)HT.HTBOTTOM;        // bottom border
            }
          }
          else
          {
            // HTBORDER shows a border that neither resizes nor drags, which keeps the edges inert
            // when CanSize is false.
            hitValue = (int)HT.HTBORDER;
          }
        }
        else if (isCaption)
        {
          // mark caption as hit
          hitValue = CanMove ? (int)HT.HTCAPTION : (int)HT.HTBORDER;
        }
        // The result is set directly and base.WndProc is skipped, so no default hit test replaces
        // this value.
        message.Result = new IntPtr(hitValue);
        return;
      }
      // handle message normally
      base.WndProc(ref message);
    }

    /// <summary>
    /// Handles keyboard shortcuts.
    /// </summary>
    /// <param name="msg">The keyboard message received by the form.</param>
    /// <param name="keyData">The key combination of the received shortcut.</param>
    /// <returns>Whether the key combination is handled.</returns>
    protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Only a restyled form intercepts Alt+Space; otherwise the key goes to the base handling.
      if (isRestyled && ProcessCmdKeyImpl(container, ref msg, keyData))
      {
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }
}
}
