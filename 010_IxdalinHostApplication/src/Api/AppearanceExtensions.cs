/*
 * Applies colors and styles, looked up by key from an Appearance, to WinForms and Infragistics
 * controls; the control walk does nothing unless the window style is ToolWindow. The public
 * ApplyTo overloads for controls lead into one private recursive walk. It picks a per-type Apply
 * overload through an ordered chain of type tests, logs types it cannot fully handle with an
 * indent that shows their depth, and then descends into child controls. Glyph and draw-filter
 * instances are static and shared by every control they are given to, and a control's Tag serves
 * as a marker that is read and sometimes overwritten. Other helpers owner-draw standard tooltips,
 * style title-bar buttons and set a style path on a VCA configuration.
 */
using Ixdalin.HostApplication.Api.Infragistics;
using Ixdalin.HostApplication.Gui;
using Ixdalin.HostApplication.Gui.InfragisticsTools;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;
using Ixdalin.VideoSDK.GCALib;
using Ixdalin.VideoSDK.Live;
using log4net;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraActivityIndicator;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinProgressBar;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTabs;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Resources = Ixdalin.HostApplication.Gui.Resources;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// This class contains extension methods that apply the appearance file to controls.
    /// </summary>
    public static class AppearanceExtensions
    {
        /// <summary>
        /// The key to tag a control with in order to ignore it when applying appearance.
        /// </summary>
        public static readonly object IGNORE = new object();

        /// <summary>
        /// The key to tag a toolbar control with to mark the request as default text color.
        /// </summary>
        public static readonly object TOOLBAR = new object();

        /// <summary>
        /// Receives the per-control report from the walk: types that match no branch are warned
        /// about, and types whose branch returns NotSupported are logged as errors.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AppearanceExtensions));
        /// <summary>
        /// One glyph-info instance is built from a resource image and assigned to every
        /// UltraCheckEditor the walk reaches, so all check editors share the same object.
        /// </summary>
        private static readonly CheckBoxImageGlyphInfo CheckBoxGlyphInfo = new CheckBoxImageGlyphInfo(Resources.CheckBoxGlyphInfo, "Check Box Glyphs");
        /// <summary>
        /// Shared in the same way by every UltraOptionSet the walk styles.
        /// </summary>
        private static readonly RadioButtonImageGlyphInfo RadioButtonGlyphInfo = new RadioButtonImageGlyphInfo(Resources.RadioButtonGlyphInfo, "Radio Button Glyphs");
        /// <summary>
        /// A single draw filter shared by every Infragistics control that passes through
        /// ApplyDefaults, unless a per-type overload later replaces it with its own filter.
        /// </summary>
        private static readonly IUIElementDrawFilter focusRectDrawFilter = new FocusRectDrawFilter();

        /// <summary>
        /// Result of styling one control: Supported stays silent, Unknown means no branch matched
        /// and is logged as a warning, and NotSupported means the control is known but only partly
        /// styled and is logged as an error.
        /// </summary>
        public enum State { Unknown, Supported, NotSupported }

        /// <summary>
        /// Applies this <see cref="Appearance"/> onto the given <see cref="Control"/> and all its child controls.
        /// </summary>
        /// <param name="appearance">This <see cref="Appearance"/>.</param>
        /// <param name="control">The <see cref="Control"/> to apply this appearance to.  Cannot be null.</param>
        public static void ApplyTo(this Appearance appearance, Control control)
        {
            // Starts the walk at depth 0 and always recurses, so the whole subtree under the
            // control is visited.
            ApplyTo(appearance, control, true, 0);
        }

        /// <summary>
        /// Applies this <see cref="Appearance"/> onto the given <see cref="ValueList"/>.
        /// </summary>
        /// <param name="appearance">This <see cref="Appearance"/>.</param>
        /// <param name="valueList">The <see cref="ValueList"/> on which this appearance is applied.</param>
        public static void ApplyTo(this Appearance appearance, ValueList valueList)
        {
            // ValueList is not a Control, so the recursive walk never reaches it and callers must
            // style it with this overload. There is no window-style check here, so these colors
            // are set whatever style the appearance has.
            valueList.Appearance.BackColor = appearance["ComboBoxListBackground"];
            valueList.Appearance.ForeColor = appearance["ComboBoxListForeground"];
        }

        /// <summary>
        /// Applies this <see cref="Appearance"/> onto the given <see cref="Control"/> and child controls if <see cref="recurse"/> is set.
        /// </summary>
        /// <param name="appearance">This <see cref="Appearance"/>.</param>
        /// <param name="control">The <see cref="Control"/> to apply this appearance to.  Cannot be null.</param>
        /// <param name="recurse">Should the appearance be applied to child controls.</param>
        public static void ApplyTo(this Appearance appearance, Control control, bool recurse)
        {
            // With recurse set to false only the given control is styled; when true, every
            // descendant is visited as well, since children are always walked with recurse true.
            ApplyTo(appearance, control, recurse,0);
        }

        /// <summary>
        /// Core of the walk. Depth only affects the indent of log messages. The branch order
        /// matters: the first type test that matches wins, so specific types have to come before
        /// more general ones. For example, Form is tested before ContainerControl, and
        /// UltraIxdalinForm before Form.
        /// </summary>
        private static void ApplyTo(this Appearance appearance, Control control, bool recurse, int depth)
        {
            // Both arguments are checked on every recursive call, so a null child would be
            // reported here as well.
            ArgumentGuard.VerifyNullObject(appearance, "appearance");
            ArgumentGuard.VerifyNullObject(control, "control");

            // When the style is not ToolWindow the method returns before anything is styled,
            // logged or recursed, so the whole subtree keeps its designer settings.
            if (appearance.WindowStyle != WindowStyle.ToolWindow)
            {
                return;
            }

            var state = State.Unknown;

            // Reference comparison against the marker object. The control itself is left
            // untouched, but the recursion below still runs, so its children are styled unless
            // they carry the marker too.
            if (control.Tag == IGNORE)
            {
                state = State.Supported;
            }
            else if (control is UltraControlBase)
            {
                // Runs for every Infragistics control before its type-specific overload. Overloads
                // that set their own DrawFilter therefore replace the shared focus-rectangle
                // filter. An Infragistics control that matches none of the branches below gets
                // only these defaults and stays Unknown, so it is warned about.
                ApplyDefaults(control as UltraControlBase);

                // These two types need nothing beyond the defaults and are accepted without
                // further changes.
                if (control is UltraPictureBox || control is UltraToolbarsDockArea)
                {
                    state = State.Supported;
                }
                else if (control is UltraPanel)
                {
                    state = Apply(appearance, control as UltraPanel);
                }
                else if (control is UltraLabel)
                {
                    state = Apply(appearance, control as UltraLabel);
                }
                else if (control is UltraFormattedLinkLabel)
                {
                    state = Apply(appearance, control as UltraFormattedLinkLabel);
                }
                else if (control is UltraButton)
                {
                    state = Apply(appearance, control as UltraButton);
                }
                else if (control is UltraCheckEditor)
                {
                    state = Apply(appearance, control as UltraCheckEditor);
                }
                else if (control is UltraOptionSet)
                {
                    state = Apply(appearance, control as UltraOptionSet);
                }
                else if (control is UltraGroupBox)
                {
                    state = Apply(appearance, control as UltraGroupBox);
                }
                else if (control is UltraTabControl)
                {
                    state = Apply(appearance, control as UltraTabControl);
                }
                else if (control is UltraTextEditor)
                {
                    state = Apply(appearance, control as UltraTextEditor);
                }
                else if (control is UltraFormattedTextEditor)
                {
                    state = Apply(appearance, control as UltraFormattedTextEditor);
                }
                else if (control is UltraNumericEditor)
                {
                    state = Apply(appearance, control as UltraNumericEditor);
                }
                else if (control is UltraComboEditor)
                {
                    state = Apply(appearance, control as UltraComboEditor);
                }
                else if (control is UltraCombo)
                {
                    state = Apply(appearance, control as UltraCombo);
                }
                else if (control is UltraTree)
                {
                    state = Apply(appearance, control as UltraTree);
                }
                else if (control is UltraGrid)
                {
                    state = Apply(appearance, control as UltraGrid);
                }
                else if (control is UltraDateTimeEditor)
                {
                    state = Apply(appearance, control as UltraDateTimeEditor);
                }
                else if (control is UltraCalendarCombo)
                {
                    state = Apply(appearance, control as UltraCalendarCombo);
                }
                else if (control is UltraProgressBar)
                {
                    state = Apply(appearance, control as UltraProgressBar);
                }
                else if (control is UltraActivityIndicator)
                {
                    state = Apply(appearance, control as UltraActivityIndicator);
                }
                else if (control is UltraListView)
                {
                    state = Apply(appearance, control as UltraListView);
                }
            }
            else if (control is UltraIxdalinForm)
            {
                // Tested ahead of the general Form branch so that this type gets its caption and
                // border colors as well as the dialog colors.
                state = Apply(appearance, control as UltraIxdalinForm);
            }
            else if (control is Form)
            {
                state = Apply(appearance, control as Form);
            }
            else if (control is Panel)
            {
                state = Apply(appearance, control as Panel);
            }
            else if (control is GroupBox)
            {
                state = Apply(appearance, control as GroupBox);
            }
            else if (control is Label)
            {
                state = Apply(appearance, control as Label);
            }
            else if (control is Button)
            {
                state = Apply(appearance, control as Button);
            }
            else if (control is CheckBox)
            {
                state = Apply(appearance, control as CheckBox);
            }
            else if (control is RadioButton)
            {
                state = Apply(appearance, control as RadioButton);
            }
            else if (control is ListBox)
            {
                state = Apply(appearance, control as ListBox);
            }
            else if (control is ListView)
            {
                state = Apply(appearance, control as ListView);
            }
            else if (control is Controls.TrackBarControl)
            {
                state = Apply(appearance, control as Controls.TrackBarControl);
            }
            else if (control is TabControl || control is TabPage)
            {
                // No properties are changed. The state makes each tab control and tab page appear
                // in the error log, while their children are still walked.
                state = State.NotSupported;
            }
            else if (control is UserControl || control is PictureBox || control is ContainerControl)
            {
                // Plain containers are accepted unchanged; only their children get styled. Any
                // type not matched by now stays Unknown.
                state = State.Supported;
            }

            // Two spaces per level. A control three levels below the starting one is logged with
            // six leading spaces, so the log mirrors the control tree.
            var indent = new string(' ', depth * 2);
            var message = control.GetType().FullName;

            switch (state)
            {
                case State.Unknown:
                    // Only the full type name is logged, not the control's name, so repeated
                    // controls of one type give identical lines.
                    Logger.Warn(indent + message);
                    break;

                case State.NotSupported:
                    Logger.Error(indent + message);
                    break;

                // Supported controls produce no log output.
                default:
                    break;
            }

            // Recursion does not depend on the state: ignored, unknown and unsupported controls
            // all have their children visited.
            if (recurse)
            {
                foreach (Control child in control.Controls)
                {
                    ApplyTo(appearance, child, true, depth+1);
                }
            }
        }

        /// <summary>
        /// Applies this <see cref="Appearance"/> onto the given <see cref="ToolTip"/>.
        /// </summary>
        /// <param name="appearance">This <see cref="Appearance"/>.</param>
        /// <param name="toolTip">The <see cref="ToolTip"/> on which this appearance is applied. Cannot be null.</param>
        public static void ApplyTo(this Appearance appearance, global::Infragistics.Win.ToolTip toolTip)
        {
            // Used by the list-view tooltip hook further down and by callers styling an
            // Infragistics tooltip directly. There is no window-style check here.
            toolTip.BackColor = appearance["ToolTipBackground"];
            toolTip.ForeColor = appearance["ToolTipForeground"];
            toolTip.BorderColor = appearance["ToolTipBorder"];
        }

        /// <summary>
        /// Enables styling for this <see cref="System.Windows.Forms.ToolTip"/>.
        /// </summary>
        /// <param name="toolTip">The <see cref="System.Windows.Forms.ToolTip"/>. Cannot be null.</param>
        public static void EnableStyling(this System.Windows.Forms.ToolTip toolTip)
        {
            // Uses the same color keys as the Infragistics tooltip overload, so both kinds of
            // tooltip look alike.
            EnableStyling(toolTip, "ToolTipBackground", "ToolTipForeground", "ToolTipBorder");
        }

        /// <summary>
        /// Enables styling for this <see cref="System.Windows.Forms.ToolTip"/>.
        /// </summary>
        /// <param name="toolTip">The <see cref="System.Windows.Forms.ToolTip"/>. Cannot be null.</param>
        /// <param name="backColorKey">The background color key.</param>
        /// <param name="foreColorKey">The foreground color key.</param>
        /// <param name="borderColorKey">The border color key.</param>
        public static void EnableStyling(this System.Windows.Forms.ToolTip toolTip, string backColorKey, string foreColorKey, string borderColorKey)
        {
            // The Draw event is raised only for owner-drawn tooltips, so this must be set for the
            // handler to run at all.
            toolTip.OwnerDraw = true;
            // Each call adds another handler. The appearance is read from the application at draw
            // time, not captured, so a later change to the application appearance shows on the
            // next tooltip. The three keys are captured from this call.
            toolTip.Draw += (sender, args) =>
            {
                var appearance = GuiHost.GuiHost.Application.Appearance;

                // The brush is disposed after each fill because the handler runs on every display.
                using (Brush brush = new SolidBrush(appearance[backColorKey]))
                {
                    args.Graphics.FillRectangle(brush, args.Bounds);
                }

                // Text is centered in one line. HidePrefix stops an ampersand from underlining the
                // letter after it.
                TextRenderer.DrawText(
                    args.Graphics,
                    args.ToolTipText,
                    args.Font,
                    args.Bounds,
                    appearance[foreColorKey],
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.HidePrefix);

                // Drawn after the fill and text so the border lies on top of them.
                ControlPaint.DrawBorder(
                    args.Graphics,
                    args.Bounds,
                    appearance[borderColorKey],
                    ButtonBorderStyle.Solid);
            };
        }

        /// <summary>
        /// Applies this <see cref="Appearance"/> onto the given title bar buttons.
        /// </summary>
        /// <param name="appearance">This <see cref="Appearance" />.</param>
        /// <param name="minimizeButton">The minimize button.</param>
        /// <param name="maximizeOrRestoreButton">The maximize/restore button.</param>
        /// <param name="closeButton">The close button.</param>
        public static void ApplyToTitlebarButtons(this Appearance appearance, Button minimizeButton, Button maximizeOrRestoreButton, Button closeButton)
        {
            // Only the appearance is guarded. Each button may be null and is then skipped on its
            // own.
            ArgumentGuard.VerifyNullObject(appearance, "appearance");

            // Same gate as the control walk: other window styles leave the title-bar buttons as
            // they are.
            if (appearance.WindowStyle != WindowStyle.ToolWindow)
            {
                return;
            }

            if (minimizeButton != null)
            {
                minimizeButton.FlatAppearance.MouseOverBackColor = appearance["WindowTitleButtonHoverBackground"];
                minimizeButton.FlatAppearance.MouseDownBackColor = appearance["WindowTitleButtonPressedBackground"];
            }

            if (maximizeOrRestoreButton != null)
            {
                maximizeOrRestoreButton.FlatAppearance.MouseOverBackColor = appearance["WindowTitleButtonHoverBackground"];
                maximizeOrRestoreButton.FlatAppearance.MouseDownBackColor = appearance["WindowTitleButtonPressedBackground"];
            }

            if (closeButton != null)
            {
                // The close button takes its own pair of keys, so it can hover and press in a
                // different color from the other two.
                closeButton.FlatAppearance.MouseOverBackColor = appearance["WindowTitleCloseButtonHoverBackground"];
                closeButton.FlatAppearance.MouseDownBackColor = appearance["WindowTitleCloseButtonPressedBackground"];
            }
        }

        /// <summary>
        /// Replaces a default VCA plugin style with a MBS-specific one.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public static void SetVcaAppearance(VcaConfig configuration)
        {
            // Reads the application-wide appearance rather than taking one as an argument, so this
            // depends on GuiHost.Application already being set up.
            var appearance = GuiHost.GuiHost.Application.Appearance;
            if (appearance.WindowStyle != WindowStyle.ToolWindow)
            {
                // only MBS needs its own VCA appearance
                return;
            }

            // styling file name
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Ixdalin.VideoSDK5.Core\vca_plugins\bms_style\style.xml");

            // The file is looked for under the application's base directory. A missing file is
            // logged and the configuration is left unchanged instead of being handed a path that
            // does not exist.
            if (File.Exists(path))
            {
                // The cast happens inside the try, so a configuration that does not implement the
                // interface is handled by the same catch as a failing SetOption.
                try
                {
                    ((IVcaConfig)configuration).SetOption("stylepath", path);
                }
                catch (Exception ex)
                {
                    Logger.Error("Could not load VGA plugin style: " + ex.Message + ".");
                    // Non-critical failures are only logged, and styling goes on without the
                    // custom VCA style. Critical ones are rethrown with their original stack
                    // trace.
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }
                }
            }
            else
            {
                Logger.Error("Could not load VGA plugin style: file '" + path + "' does not exist.");
            }
        }

        /// <summary>
        /// Sets the dialog colors plus separate border and caption colors for the active and
        /// inactive window states.
        /// </summary>
        private static State Apply(Appearance appearance, UltraIxdalinForm ultraIxdalinForm)
        {
            ultraIxdalinForm.BackColor = appearance["DialogBackground"];
            ultraIxdalinForm.ForeColor = appearance["DialogForeground"];
            ultraIxdalinForm.ActiveBorderColor = appearance["WindowActiveBorder"];
            ultraIxdalinForm.ActiveCaptionBackColor = appearance["WindowTitleActiveBackground"];
            ultraIxdalinForm.ActiveCaptionForeColor = appearance["WindowTitleActiveForeground"];
            ultraIxdalinForm.InactiveBorderColor = appearance["WindowInactiveBorder"];
            ultraIxdalinForm.InactiveCaptionBackColor = appearance["WindowTitleInactiveBackground"];
            ultraIxdalinForm.InactiveCaptionForeColor = appearance["WindowTitleInactiveForeground"];

            return State.Supported;
        }

        /// <summary>
        /// The bar offset is set to 0 and the thumb is replaced by a resource image, besides the
        /// bar and tick colors.
        /// </summary>
        private static State Apply(Appearance appearance, Ixdalin.Controls.TrackBarControl trackBarControl)
        {
            trackBarControl.BarColor = appearance["TrackBarBackground1"];
            trackBarControl.BarColorActive = appearance["TrackBarBackground2"];
            trackBarControl.TickColor = appearance["TrackBarTickForeground"];
            trackBarControl.SetThumbImage(Resources.TrackBarThumb);
            trackBarControl.BarOffset = 0;

            return State.Supported;
        }

        private static State Apply(Appearance appearance, Form form)
        {
            form.BackColor = appearance["DialogBackground"];
            form.ForeColor = appearance["DialogForeground"];

            return State.Supported;
        }

        /// <summary>
        /// Panel types whose full name starts with "Infragistics" are left unchanged but still
        /// count as Supported. Other panels become transparent so the parent's background shows
        /// through.
        /// </summary>
        private static State Apply(Appearance appearance, Panel panel)
        {
            if (panel.GetType().FullName.StartsWith("Infragistics"))
            {
                return State.Supported;
            }

            panel.BackColor = Color.Transparent;
            panel.ForeColor = appearance["DialogForeground"];

            return State.Supported;
        }

        /// <summary>
        /// The background is copied only when the key is not Color.Transparent. Color equality also
        /// compares whether a value is a named color, so only the named Transparent value skips
        /// this step. The NotSupported result puts every plain GroupBox in the error log even
        /// though its colors were set.
        /// </summary>
        private static State Apply(Appearance appearance, GroupBox groupBox)
        {
            if (appearance["DialogBackground"] !=Color.Transparent)
            {
                groupBox.BackColor = appearance["DialogBackground"]; 
            }
            groupBox.ForeColor = appearance["DialogForeground"];

            return State.NotSupported;
        }

        private static State Apply(Appearance appearance, Label label)
        {
            // Transparent back color lets the label take on whatever background its parent was
            // given.
            label.BackColor = Color.Transparent;
            label.ForeColor = appearance["DialogForeground"];

            return State.Supported;
        }

        /// <summary>
        /// Colors are set, but the NotSupported result still logs each plain CheckBox as an error;
        /// the same holds for RadioButton, Button, ListBox and ListView below.
        /// </summary>
        private static State Apply(Appearance appearance, CheckBox checkBox)
        {
            checkBox.BackColor = Color.Transparent;
            checkBox.ForeColor = appearance["DialogForeground"];

            return State.NotSupported;
        }

        private static State Apply(Appearance appearance, RadioButton radioButton)
        {
            radioButton.BackColor = Color.Transparent;
            radioButton.ForeColor = appearance["DialogForeground"];

            return State.NotSupported;
        }

        private static State Apply(Appearance appearance, Button button)
        {
            // Flat style with no border is what makes the FlatAppearance hover and pressed colors
            // take effect. Turning off UseVisualStyleBackColor keeps the themed background from
            // being used.
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseOverBackColor = appearance["ButtonHoverBackground"];
            button.FlatAppearance.MouseDownBackColor = appearance["ButtonPressedBackground"];
            button.UseVisualStyleBackColor = false;
            button.ForeColor = appearance["ButtonForeground"];

            return State.NotSupported;
        }

        /// <summary>
        /// Uses the same transparency rule as the GroupBox overload: the dialog background is
        /// copied only when it is not the Transparent color.
        /// </summary>
        private static State Apply(Appearance appearance, ListBox listBox)
        {
            if (appearance["DialogBackground"] != Color.Transparent)
            {
                listBox.BackColor = appearance["DialogBackground"];
            }
            listBox.ForeColor = appearance["DialogForeground"];

            return State.NotSupported;
        }

        private static State Apply(Appearance appearance, ListView listView)
        {
            if (appearance["DialogBackground"] != Color.Transparent)
            {
                listView.BackColor = appearance["DialogBackground"];
            }
            listView.ForeColor = appearance["DialogForeground"];

            return State.NotSupported;
        }

        private static State Apply(Appearance appearance, TextBox textBox)
        {
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.BackColor = appearance["TextBoxBackground"];
            textBox.ForeColor = appearance["TextBoxForeground"];

            return State.Supported;
        }

        /// <summary>
        /// Turns off OS themes and application styling so the per-control appearance colors set
        /// afterwards are the ones drawn, and installs the shared focus-rectangle draw filter.
        /// </summary>
        private static void ApplyDefaults(UltraControlBase ultraControl)
        {
            ultraControl.DrawFilter = focusRectDrawFilter;
            ultraControl.UseOsThemes = DefaultableBoolean.False;
            ultraControl.UseFlatMode = DefaultableBoolean.True;
            ultraControl.UseAppStyling = false;
        }

        private static State Apply(Appearance appearance, UltraCalendarCombo ultraCalendarCombo)
        {
            // Replaces the shared focus-rectangle filter installed by ApplyDefaults, since the
            // defaults run first.
            ultraCalendarCombo.DrawFilter = new UltraCalendarComboFilter(appearance);

            ultraCalendarCombo.CalendarLook.ActiveDayAppearance.BackColor = appearance["CalendarActiveDayBackground"];
            ultraCalendarCombo.CalendarLook.ActiveDayAppearance.ForeColor = appearance["CalendarActiveDayForeground"];

            ultraCalendarCombo.CalendarLook.DayAppearance.ForeColor = appearance["CalendarDayForeground"];
            ultraCalendarCombo.CalendarLook.DayAppearance.BackColor = appearance["CalendarDayBackground"];

            ultraCalendarCombo.CalendarLook.MonthHeaderAppearance.BackColor = appearance["CalendarMonthHeaderBackground"];
            ultraCalendarCombo.CalendarLook.MonthHeaderAppearance.ForeColor = appearance["CalendarMonthHeaderForeground"];
            ultraCalendarCombo.CalendarLook.MonthHeaderAppearance.BorderColor = appearance["CalendarMonthHeaderBorder"];
            ultraCalendarCombo.CalendarLook.DayOfWeekHeaderAppearance.BorderColor = appearance["CalendarDayOfWeekBorder"];

            ultraCalendarCombo.Appearance.BackColor = appearance["CalendarBackground"];
            ultraCalendarCombo.Appearance.ForeColor = appearance["CalendarForeground"];
            ultraCalendarCombo.Appearance.BorderColor = appearance["CalendarBorder"];
            ultraCalendarCombo.Appearance.BackColorDisabled = appearance["CalendarBackgroundDisabled"];
            ultraCalendarCombo.Appearance.ForeColorDisabled = appearance["CalendarForegroundDisabled"];

            // Every border of the combo, calendar, drop-down, month header and month popup is made
            // solid so the border colors set here are shown.
            ultraCalendarCombo.BorderStyle = UIElementBorderStyle.Solid;
            ultraCalendarCombo.BorderStyleCalendar = UIElementBorderStyle.Solid;
            ultraCalendarCombo.BorderStyleDropDown = UIElementBorderStyle.Solid;
            ultraCalendarCombo.BorderStyleMonthHeader = UIElementBorderStyle.Solid;
            ultraCalendarCombo.BorderStyleMonthPopup = UIElementBorderStyle.Solid;
            ultraCalendarCombo.ButtonStyle = UIElementButtonStyle.Button3D;
            ultraCalendarCombo.UseFlatMode = DefaultableBoolean.True;

            ultraCalendarCombo.DateButtonAppearance.BackColor = appearance["CalendarTodayButtonBackground"];
            ultraCalendarCombo.DateButtonAppearance.ForeColor = appearance["CalendarTodayButtonForeground"];
            ultraCalendarCombo.DateButtonAreaAppearance.BackColor = appearance["CalendarTodayButtonAreaBackground"];

            ultraCalendarCombo.DropDownAppearance.BackColor = appearance["CalendarDropDownBackground"];
            ultraCalendarCombo.DropDownAppearance.ForeColor = appearance["CalendarDropDownForeground"];
            ultraCalendarCombo.DropDownAppearance.BorderColor = appearance["CalendarDropDownBorder"];
            // The 3D base border color gets the same key as the plain border, so the drop-down
            // frame is drawn in one color.
            ultraCalendarCombo.DropDownAppearance.BorderColor3DBase = appearance["CalendarDropDownBorder"];
            ultraCalendarCombo.MonthPopupAppearance.BackColor = appearance["CalendarMonthPopupBackground"];
            ultraCalendarCombo.MonthPopupAppearance.ForeColor = appearance["CalendarMonthPopupForeground"];
            ultraCalendarCombo.MonthPopupAppearance.BorderColor = appearance["CalendarMonthPopupBorder"];
            ultraCalendarCombo.MonthScrollButtonAppearance.BackColor = appearance["CalendarMonthScrollBackground"];
            ultraCalendarCombo.MonthScrollButtonAppearance.ForeColor = appearance["CalendarMonthScrollForeground"];
            ultraCalendarCombo.MonthScrollButtonAppearance.BorderColor = appearance["CalendarMonthScrollBorder"];

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraDateTimeEditor ultraDateTimeEditor)
        {
            ultraDateTimeEditor.BackColor = appearance["DateTimePickerBackground"];
            ultraDateTimeEditor.ForeColor = appearance["DateTimePickerForeground"];
            ultraDateTimeEditor.Appearance.BorderColor = appearance["DateTimePickerBorderColor"];
            ultraDateTimeEditor.Appearance.BackColorDisabled = appearance["DateTimePickerBackColorDisabled"];
            ultraDateTimeEditor.Appearance.ForeColorDisabled = appearance["DateTimePickerForegroundDisabled"];
            ultraDateTimeEditor.ButtonAppearance.BackColor = appearance["DateTimePickerSpinButtonBackground"];
            ultraDateTimeEditor.ButtonAppearance.ForeColor = appearance["DateTimePickerSpinButtonForeground"];
            ultraDateTimeEditor.ButtonAppearance.ForeColorDisabled = appearance["DateTimePickerSpinButtonForegroundDisabled"];
            ultraDateTimeEditor.ButtonAppearance.BackColorDisabled = appearance["DateTimePickerSpinButtonBackgroundDisabled"];
            // The spin button border uses the combo-box button border key, matching it to combo
            // editors.
            ultraDateTimeEditor.ButtonAppearance.BorderColor = appearance["ComboBoxButtonBorder"];
            // AutoSize is turned off first; with it on the editor sizes itself and the fixed
            // 22-pixel height would not hold.
            ultraDateTimeEditor.AutoSize = false;
            ultraDateTimeEditor.Height = 22;

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraPanel ultraPanel)
        {
            // Styles the scrollbars with the shared helper and replaces the default draw filter
            // with one built from this appearance.
            appearance.Apply(ultraPanel.ScrollBarLook);
            ultraPanel.DrawFilter = new UltraPanelDrawFilter(appearance);

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraLabel ultraLabel)
        {
            // Ellipsis is turned off, so text that does not fit is not shortened with trailing
            // dots.
            ultraLabel.AutoEllipsis = false;
            ultraLabel.Appearance.BackColor = Color.Transparent;
            ultraLabel.Appearance.ForeColor = appearance["DialogForeground"];
            ultraLabel.Appearance.BorderColor = appearance["GroupBoxBorder"];

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraFormattedLinkLabel ultraFormattedLinkLabel)
        {
            // Only the background and the three link states are colored; the plain text color is
            // left as it was.
            ultraFormattedLinkLabel.Appearance.BackColor = Color.Transparent;
            ultraFormattedLinkLabel.LinkAppearance.ForeColor = appearance["LinkLabel"];
            ultraFormattedLinkLabel.ActiveLinkAppearance.ForeColor = appearance["ActiveLinkLabel"];
            ultraFormattedLinkLabel.VisitedLinkAppearance.ForeColor = appearance["VisitedLinkLabel"];

            return State.Supported;
        }

        /// <summary>
        /// Buttons tagged TOOLBAR get the toolbar colors and keep their tag. Every other button has
        /// its Tag replaced by the appearance, which the focus handler reads back later. A second
        /// pass therefore takes the non-toolbar branch again and never sees the original tag.
        /// </summary>
        private static State Apply(Appearance appearance, UltraButton ultraButton)
        {
            ultraButton.ButtonStyle = UIElementButtonStyle.Flat;
            ultraButton.ShowOutline = false;
            ultraButton.UseOsThemes = DefaultableBoolean.False;
            ultraButton.ShowFocusRect = false;
            ultraButton.UseHotTracking = DefaultableBoolean.True;
            ultraButton.UseAppStyling = false;
            ultraButton.UseFlatMode = DefaultableBoolean.Default;

            if (ultraButton.Tag == TOOLBAR)
            {
                ultraButton.Appearance.BackColor = appearance["ToolbarBackground"];
                ultraButton.Appearance.ForeColor = appearance["ToolbarForeground"];
                ultraButton.Appearance.BackColorDisabled = appearance["ToolbarDisabledBackground"];
                ultraButton.Appearance.ForeColorDisabled = appearance["ToolbarDisabledForeground"];
                ultraButton.HotTrackAppearance.BackColor = appearance["ToolbarHoverBackground"];
                ultraButton.HotTrackAppearance.ForeColor = appearance["ToolbarHoverForeground"];
                // The pressed state reuses the hover keys, so toolbar buttons do not change color
                // again when clicked.
                ultraButton.PressedAppearance.BackColor = appearance["ToolbarHoverBackground"];
                ultraButton.PressedAppearance.ForeColor = appearance["ToolbarHoverForeground"];
            }
            else
            {
                ultraButton.Appearance.BackColor = appearance["ButtonBackground"];
                ultraButton.Appearance.ForeColor = appearance["ButtonForeground"];
                ultraButton.Appearance.ImageBackground = Resources.UltraButtonBackground;
                ultraButton.Appearance.ImageBackgroundStyle = ImageBackgroundStyle.Stretched;
                // The bottom margin of 2 keeps the lowest two pixels of the background image
                // unstretched while the rest is stretched to the button size.
                ultraButton.Appearance.ImageBackgroundStretchMargins = new ImageBackgroundStretchMargins(0, 0, 0, 2);
                ultraButton.Appearance.BackColorDisabled = appearance["ButtonDisabledBackground"];
                ultraButton.Appearance.ForeColorDisabled = appearance["ButtonDisabledForeground"];
                ultraButton.HotTrackAppearance.BackColor = appearance["ButtonHoverBackground"];
                ultraButton.HotTrackAppearance.ForeColor = appearance["ButtonHoverForeground"];
                ultraButton.PressedAppearance.BackColor = appearance["ButtonPressedBackground"];
                ultraButton.PressedAppearance.ForeColor = appearance["ButtonPressedForeground"];
                // A non-default button gets a border the same color as its background, which hides
                // it. The default button shows the ButtonBorder color until the focus handlers
                // change it.
                ultraButton.Appearance.BorderColor = ultraButton.IsDefault ? appearance["ButtonBorder"] : ultraButton.Appearance.BackColor;
                ultraButton.Tag = appearance;
                // Removing before adding leaves exactly one subscription of each handler, however
                // many times the walk styles the same button, since removing a handler that was
                // never added does nothing.
                ultraButton.GotFocus -= UltraButtonOnGotFocus;
                ultraButton.LostFocus -= UltraButtonOnLostFocus;
                ultraButton.Disposed -= UltraButtonOnDisposed;
                ultraButton.GotFocus += UltraButtonOnGotFocus;
                ultraButton.LostFocus += UltraButtonOnLostFocus;
                ultraButton.Disposed += UltraButtonOnDisposed;
            }

            return State.Supported;
        }

        /// <summary>
        /// Detaches all three static handlers once the button is disposed.
        /// </summary>
        private static void UltraButtonOnDisposed(object sender, EventArgs eventArgs)
        {
            var ultraButton = sender as UltraButton;
            
            if (ultraButton == null)
            {
                return;
            }

            ultraButton.GotFocus -= UltraButtonOnGotFocus;
            ultraButton.LostFocus -= UltraButtonOnLostFocus;
            ultraButton.Disposed -= UltraButtonOnDisposed;
        }

        /// <summary>
        /// Hides the border again by setting it to the button's current back color. This happens
        /// for every button that had the handler attached, including the default button.
        /// </summary>
        private static void UltraButtonOnLostFocus(object sender, EventArgs eventArgs)
        {
            var ultraButton = sender as UltraButton;

            if (ultraButton == null)
            {
                return;
            }

            ultraButton.Appearance.BorderColor = ultraButton.Appearance.BackColor;
        }

        /// <summary>
        /// Shows the border while the button has focus. If the Tag no longer holds an Appearance,
        /// because it was replaced after styling, the border is left unchanged.
        /// </summary>
        private static void UltraButtonOnGotFocus(object sender, EventArgs eventArgs)
        {
            var ultraButton = sender as UltraButton;
            if (ultraButton == null)
            {
                return;
            }
            var appearance = ultraButton.Tag as Appearance;
            if (appearance == null)
            {
                return;
            }

            ultraButton.Appearance.BorderColor = appearance["ButtonBorder"];
        }

        private static State Apply(Appearance appearance, UltraCheckEditor ultraCheckEditor)
        {
            ultraCheckEditor.Appearance.BackColor = Color.Transparent;

            // A null glyph info counts as the default glyph size. The width changes by the
            // difference between the old and new glyph widths, so the text keeps its room. For
            // example, going from a 13-pixel to a 16-pixel glyph makes the control 3 pixels wider.
            // On a second pass the old glyph is already the shared one, so the difference is 0.
            var width = ultraCheckEditor.GlyphInfo?.GlyphSize ?? GlyphInfoBase.DefaultGlyphSize;
            ultraCheckEditor.GlyphInfo = CheckBoxGlyphInfo;
            var newWidth = ultraCheckEditor.GlyphInfo?.GlyphSize ?? GlyphInfoBase.DefaultGlyphSize;

            ultraCheckEditor.Width += (newWidth.Width - width.Width);

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraOptionSet ultraOptionSet)
        {
            // for some reason we need to set the borderstyle when the checkbox is disabled, otherwise the background color is wrong
            ultraOptionSet.BorderStyle = UIElementBorderStyle.None;
            // Both the enabled and the disabled backgrounds of the items are made transparent.
            // Only the disabled text color comes from the appearance, using the combo-box disabled
            // key.
            ultraOptionSet.Appearance.BackColor = Color.Transparent;
            ultraOptionSet.ItemAppearance.BackColorDisabled = Color.Transparent;
            ultraOptionSet.ItemAppearance.BackColor = Color.Transparent;
            ultraOptionSet.ItemAppearance.ForeColorDisabled = appearance["ComboBoxDisabledForeground"];
            ultraOptionSet.GlyphInfo = RadioButtonGlyphInfo;
            // Sets the gap between each radio glyph and its text to 2.
            ultraOptionSet.TextIndentation = 2;

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraGroupBox ultraGroupBox)
        {
            // A group box already using the Action style keeps it; any other border style is
            // changed to RoundedSoft.
            if (ultraGroupBox.BorderStyle != GroupBoxBorderStyle.Action)
            {
                ultraGroupBox.BorderStyle = GroupBoxBorderStyle.RoundedSoft;
            }
            ultraGroupBox.HeaderAppearance.ForeColor = appearance["GroupBoxForeground"];
            ultraGroupBox.ContentAreaAppearance.BorderColor = appearance["GroupBoxBorder"];

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraTabControl ultraTabControl)
        {
            // Tabs are laid out down the left side with horizontal text, padded 8 by 2 pixels, and
            // each tab page gets an 8-pixel margin on all four sides.
            ultraTabControl.Style = UltraTabControlStyle.VisualStudio2005;
            ultraTabControl.TabPageMargins.Left = 8;
            ultraTabControl.TabPageMargins.Top = 8;
            ultraTabControl.TabPageMargins.Right = 8;
            ultraTabControl.TabPageMargins.Bottom = 8;
            ultraTabControl.TabButtonStyle = UIElementButtonStyle.FlatBorderless;
            ultraTabControl.TabOrientation = TabOrientation.LeftTop;
            ultraTabControl.TextOrientation = TextOrientation.Horizontal;
            ultraTabControl.TabPadding = new Size(8, 2);

            ultraTabControl.Appearance.BorderColor = appearance["DialogBorder"];
            ultraTabControl.Appearance.BackColor = appearance["TabStandardBackground"];
            // The strip behind the tabs and the client area take the dialog background, so only
            // the tabs themselves stand out in the tab colors.
            ultraTabControl.TabHeaderAreaAppearance.BackColor = appearance["DialogBackground"];
            ultraTabControl.Appearance.ForeColor = appearance["TabStandardForeground"];
            ultraTabControl.Appearance.TextHAlign = HAlign.Left;

            ultraTabControl.ClientAreaAppearance.BackColor = appearance["DialogBackground"];
            ultraTabControl.ClientAreaAppearance.ForeColor = appearance["DialogForeground"];

            ultraTabControl.UseHotTracking = DefaultableBoolean.True;
            ultraTabControl.HotTrackAppearance.BackColor = appearance["TabHoverBackground"];
            ultraTabControl.HotTrackAppearance.ForeColor = appearance["TabHoverForeground"];
            ultraTabControl.ActiveTabAppearance.BackColor = appearance["TabSelectedBackground"];
            ultraTabControl.ActiveTabAppearance.ForeColor = appearance["TabSelectedForeground"];

            return State.Supported;
        }

        /// <summary>
        /// All buttons in the collection get the base and disabled colors. Only those of type
        /// EditorButton also get the flat borderless style and the pressed colors.
        /// </summary>
        private static void ApplyEditorButtons(Appearance appearance, EditorButtonsCollection editorButtons)
        {
            foreach (var editorButton in editorButtons)
            {
                editorButton.Appearance.BackColor = appearance["EditorButtonBackground"];
                editorButton.Appearance.ForeColor = appearance["EditorButtonForeground"];
                editorButton.Appearance.BackColorDisabled = appearance["EditorButtonDisabledBackground"];
                editorButton.Appearance.ForeColorDisabled = appearance["EditorButtonDisabledForeground"];

                var ultraEditorButton = editorButton as EditorButton;
                if (ultraEditorButton != null)
                {
                    ultraEditorButton.ButtonStyle = UIElementButtonStyle.FlatBorderless;
                    ultraEditorButton.PressedAppearance.BackColor = appearance["EditorButtonPressedBackground"];
                    ultraEditorButton.PressedAppearance.ForeColor = appearance["EditorButtonPressedForeground"];
                }
            }
        }

        private static State Apply(Appearance appearance, UltraTextEditor ultraTextEditor)
        {
            ultraTextEditor.BorderStyle = UIElementBorderStyle.Solid;
            ultraTextEditor.Appearance.BorderColor = appearance["TextBoxBorder"];
            ultraTextEditor.Appearance.BackColor = appearance["TextBoxBackground"];
            // The disabled background is set to the enabled one, so a disabled editor keeps the
            // normal text-box background.
            ultraTextEditor.Appearance.BackColorDisabled = appearance["TextBoxBackground"];
            ultraTextEditor.Appearance.ForeColor = appearance["TextBoxForeground"];

            ApplyEditorButtons(appearance, ultraTextEditor.ButtonsLeft);
            ApplyEditorButtons(appearance, ultraTextEditor.ButtonsRight);

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraFormattedTextEditor ultraFormattedTextEditor)
        {
            ultraFormattedTextEditor.BorderStyle = UIElementBorderStyle.Solid;
            ultraFormattedTextEditor.Appearance.BorderColor = appearance["TextBoxBorder"];
            ultraFormattedTextEditor.Appearance.BackColor = appearance["TextBoxBackground"];
            ultraFormattedTextEditor.Appearance.BackColorDisabled = appearance["TextBoxBackground"];
            ultraFormattedTextEditor.Appearance.ForeColor = appearance["TextBoxForeground"];

            // Unlike the plain text editor, this editor's scrollbars are styled too.
            appearance.Apply(ultraFormattedTextEditor.ScrollBarLook);
            ApplyEditorButtons(appearance, ultraFormattedTextEditor.ButtonsLeft);
            ApplyEditorButtons(appearance, ultraFormattedTextEditor.ButtonsRight);

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraNumericEditor ultraNumericEditor)
        {
            ultraNumericEditor.BorderStyle = UIElementBorderStyle.Solid;
            ultraNumericEditor.Appearance.BorderColor = appearance["NumericEditorBorder"];
            ultraNumericEditor.Appearance.BackColor = appearance["NumericEditorBackground"];
            ultraNumericEditor.Appearance.ForeColor = appearance["NumericEditorForeground"];
            ultraNumericEditor.Appearance.BackColorDisabled = appearance["NumericEditorDisabledBackground"];
            ultraNumericEditor.Appearance.ForeColorDisabled = appearance["NumericEditorDisabledForeground"];
            ultraNumericEditor.ButtonAppearance.BorderColor = appearance["NumericEditorButtonBorder"];
            ultraNumericEditor.ButtonAppearance.BackColor = appearance["NumericEditorButtonBackground"];
            ultraNumericEditor.ButtonAppearance.ForeColor = appearance["NumericEditorButtonForeground"];
            ultraNumericEditor.ButtonAppearance.BackColorDisabled =appearance["NumericEditorButtonDisabledBackground"];
            ultraNumericEditor.ButtonAppearance.ForeColorDisabled = appearance["NumericEditorButtonDisabledForeground"];

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraComboEditor comboEditor)
        {
            // Replaces the shared focus-rectangle filter from ApplyDefaults with one tied to this
            // appearance.
            comboEditor.DrawFilter = new UltraComboEditorDrawFilter(appearance);

            comboEditor.Appearance.BackColor = appearance["ComboBoxBackground"];
            comboEditor.Appearance.ForeColor = appearance["ComboBoxForeground"];
            comboEditor.Appearance.BorderColor = appearance["ComboBoxBorder"];
            comboEditor.Appearance.BackColorDisabled = appearance["ComboBoxDisabledBackground"];
            comboEditor.Appearance.ForeColorDisabled = appearance["ComboBoxDisabledForeground"];

            comboEditor.ButtonAppearance.BackColor = appearance["ComboBoxButtonBackground"];
            comboEditor.ButtonAppearance.ForeColor = appearance["ComboBoxButtonForeground"];
            comboEditor.ButtonAppearance.BorderColor = appearance["ComboBoxButtonBorder"];

            comboEditor.ItemAppearance.BorderColor = appearance["ComboBoxListBorder"];
            comboEditor.ItemAppearance.BackColor = appearance["ComboBoxListBackground"];
            comboEditor.ItemAppearance.ForeColor = appearance["ComboBoxListForeground"];

            return State.Supported;
        }

        /// <summary>
        /// Colors both the edit portion and the drop-down list. The drop-down is styled through
        /// DisplayLayout, and row and cell borders are removed. No draw filter is set, so the
        /// shared filter from ApplyDefaults stays in place.
        /// </summary>
        private static State Apply(Appearance appearance, UltraCombo comboEditor)
        {
            comboEditor.Appearance.BackColor = appearance["ComboBoxBackground"];
            comboEditor.Appearance.ForeColor = appearance["ComboBoxForeground"];
            comboEditor.Appearance.BorderColor = appearance["ComboBoxBorder"];
            comboEditor.Appearance.BackColorDisabled = appearance["ComboBoxDisabledBackground"];
            comboEditor.Appearance.ForeColorDisabled = appearance["ComboBoxDisabledForeground"];

            comboEditor.ButtonAppearance.BackColor = appearance["ComboBoxButtonBackground"];
            comboEditor.ButtonAppearance.ForeColor = appearance["ComboBoxButtonForeground"];
            comboEditor.ButtonAppearance.BorderColor = appearance["ComboBoxButtonBorder"];

            comboEditor.DisplayLayout.Appearance.BorderColor = appearance["ComboBoxListBorder"];
            comboEditor.DisplayLayout.Appearance.ForeColor = appearance["ComboBoxListForeground"];

            comboEditor.DisplayLayout.Override.CellAppearance.BackColor = appearance["ComboBoxListBackground"];
            comboEditor.DisplayLayout.Override.ActiveRowAppearance.BackColor = appearance["ComboBoxListSelectedBackground"];
            comboEditor.DisplayLayout.Override.ActiveRowAppearance.ForeColor = appearance["ComboBoxListSelectedForeground"];
            comboEditor.DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.None;
            comboEditor.DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.None;

            appearance.Apply(comboEditor.DisplayLayout.ScrollBarLook);

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraTree ultraTree)
        {
            // Sets a tree-specific draw filter, and a compound creation filter that joins the
            // styled tooltip filter and the tree filter.
            ultraTree.DrawFilter = new UltraTreeDrawFilter(appearance);

            ultraTree.CreationFilter = new CompoundCreationFilter(
                new StyledToolTipCreationFilter(appearance),
                new UltraTreeCreationFilter());

            // Node tips are shown, connector lines are drawn solid, and expansion indicators are
            // 11 by 11 pixels.
            ultraTree.Override.TipStyleNode = TipStyleNode.Show;
            ultraTree.NodeConnectorStyle = NodeConnectorStyle.Solid;
            ultraTree.ExpansionIndicatorSize = new Size(11, 11);
            ultraTree.Override.UseEditor = DefaultableBoolean.True;

            ultraTree.Appearance.BackColor = appearance["TreeBackground"];
            ultraTree.Appearance.BackColorDisabled = appearance["TreeBackground"];

            ultraTree.Appearance.ForeColor = appearance["TreeForeground"];
            ultraTree.Appearance.BorderColor = appearance["TreeBorder"];
            ultraTree.NodeConnectorColor = appearance["TreeConnectorForeground"];
            ultraTree.ExpansionIndicatorColor = appearance["TreeExpansionIndicatorForeground"];
            // Active and selected nodes take the same pair of keys, so the two states look alike.
            ultraTree.Override.ActiveNodeAppearance.BackColor = appearance["TreeSelectedBackground"];
            ultraTree.Override.ActiveNodeAppearance.ForeColor = appearance["TreeSelectedForeground"];
            ultraTree.Override.SelectedNodeAppearance.BackColor = appearance["TreeSelectedBackground"];
            ultraTree.Override.SelectedNodeAppearance.ForeColor = appearance["TreeSelectedForeground"];
            ultraTree.Override.LabelEditAppearance.BackColor = appearance["TreeNodeEditorBackground"];
            ultraTree.Override.LabelEditAppearance.ForeColor = appearance["TreeNodeEditorForeground"];
            ultraTree.Override.LabelEditAppearance.BorderColor = appearance["TreeNodeEditorBorder"];
            ultraTree.Override.GlyphPadding = 4;

            appearance.Apply(ultraTree.ScrollBarLook);

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraGrid grid)
        {
            // These header-like parts of the grid are collected so the loop below can give all of
            // them the same header colors, gradient and alignment.
            var headerAppearances = new[]
            {
                grid.DisplayLayout.CaptionAppearance,
                grid.DisplayLayout.SplitterBarHorizontalAppearance,
                grid.DisplayLayout.SplitterBarVerticalAppearance,
                grid.DisplayLayout.Override.HeaderAppearance,
                grid.DisplayLayout.Override.RowSelectorHeaderAppearance,
                grid.DisplayLayout.Override.RowSelectorAppearance,
                grid.DisplayLayout.Override.RowSelectorHeaderAppearance,
            };

            // The compound creation filter joins styled tooltips with the grid padding filter,
            // which is given a value of 3.
            grid.CreationFilter = new CompoundCreationFilter(
                new StyledToolTipDecoratorCreationFilter(appearance),
                new GridPaddingCreationFilter(3));

            grid.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
            grid.DisplayLayout.Appearance.BorderColor = appearance["GridBorder"];
            grid.DisplayLayout.Appearance.BackColor = appearance["GridBackground"];
            grid.DisplayLayout.Appearance.BackColor2 = appearance["GridBackground2"];

            foreach (var headerAppearance in headerAppearances)
            {
                headerAppearance.BackColor = appearance["GridHeaderBackground"];
                headerAppearance.BackColor2 = appearance["GridHeaderBackground2"];
                headerAppearance.ForeColor = appearance["GridHeaderForeground"];
                headerAppearance.BorderColor = appearance["GridHeaderBorder"];
                headerAppearance.BackGradientStyle = GradientStyle.Vertical;
                headerAppearance.TextVAlign = VAlign.Middle;
                headerAppearance.TextHAlign = HAlign.Left;
            }

            var @override = grid.DisplayLayout.Override;
            // Row selectors are turned off even though their appearances were styled above.
            @override.RowSelectors = DefaultableBoolean.False;
            @override.CellAppearance.TextVAlign = VAlign.Middle;
            @override.CellAppearance.TextHAlign = HAlign.Left;
            grid.DisplayLayout.Override.CellButtonAppearance.BackColor = appearance["GridCellBackground"];
            grid.DisplayLayout.Override.CellButtonAppearance.ForeColor = appearance["GridCellForeground"];
            grid.DisplayLayout.Override.EditCellAppearance.BackColor = appearance["GridCellBackground"];
            grid.DisplayLayout.Override.EditCellAppearance.ForeColor = appearance["GridCellForeground"];
            @override.CellAppearance.ForeColor = appearance["GridCellForeground"];
            @override.RowAppearance.BorderColor = appearance["GridRowBorder"];
            @override.CellAppearance.BorderColor = appearance["GridCellBorder"];
            @override.RowAppearance.BackColor = appearance["GridCellBackground"];
            @override.RowAlternateAppearance.BackColor = appearance["GridCellBackground2"];
            @override.ActiveRowAppearance.BackColor = appearance["GridCellActiveBackground"];
            @override.ActiveRowAppearance.ForeColor = appearance["GridCellActiveForeground"];
            @override.SelectedRowAppearance.BackColor = appearance["GridCellSelectedBackground"];
            @override.SelectedRowAppearance.ForeColor = appearance["GridCellSelectedForeground"];
            // Both the row and the cell border styles depend on the row border color, not the cell
            // one. With a transparent GridRowBorder both become None; otherwise both are Solid.
            @override.BorderStyleRow = @override.RowAppearance.BorderColor == Color.Transparent
                                           ? UIElementBorderStyle.None
                                           : UIElementBorderStyle.Solid;
            @override.BorderStyleCell = @override.RowAppearance.BorderColor == Color.Transparent
                                            ? UIElementBorderStyle.None
                                            : UIElementBorderStyle.Solid;

            appearance.Apply(grid.DisplayLayout.ScrollBarLook);
            // Colors the square where the horizontal and vertical scrollbars meet, which the
            // shared scrollbar helper does not cover.
            grid.DisplayLayout.ScrollbarIntersectionAppearance.BackColor = appearance["ScrollBarIntersection"];

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraProgressBar ultraProgressBar)
        {
            ultraProgressBar.Appearance.BackColor = appearance["ProgressBarBackground"];
            ultraProgressBar.Appearance.ForeColor = appearance["ProgressBarForeground"];
            ultraProgressBar.Appearance.BorderColor = appearance["ProgressBarBorder"];
            ultraProgressBar.FillAppearance.BackColor = appearance["ProgressBarFilledBackground"];
            ultraProgressBar.FillAppearance.ForeColor = appearance["ProgressBarFilledForeground"];
            // The border is drawn only when a border color other than Transparent is set, so a
            // transparent key means no border at all.
            ultraProgressBar.BorderStyle = ultraProgressBar.Appearance.BorderColor != Color.Transparent ? UIElementBorderStyle.Solid : UIElementBorderStyle.None;

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraActivityIndicator ultraActivityIndicator)
        {
            // Uses the progress-bar keys, so the activity indicator matches the progress bars.
            // Only the marquee background gets the filled color.
            ultraActivityIndicator.Appearance.BackColor = appearance["ProgressBarBackground"];
            ultraActivityIndicator.Appearance.ForeColor = appearance["ProgressBarForeground"];
            ultraActivityIndicator.Appearance.BorderColor = appearance["ProgressBarBorder"];
            ultraActivityIndicator.MarqueeFillAppearance.BackColor = appearance["ProgressBarFilledBackground"];
            ultraActivityIndicator.BorderStyle = ultraActivityIndicator.Appearance.BorderColor != Color.Transparent ? UIElementBorderStyle.Solid : UIElementBorderStyle.None;

            return State.Supported;
        }

        private static State Apply(Appearance appearance, UltraListView ultraListView)
        {
            ultraListView.Appearance.BackColor = appearance["ListViewBackground"];
            ultraListView.Appearance.ForeColor = appearance["ListViewForeground"];
            ultraListView.Appearance.BorderColor = appearance["ListViewBorder"];
            ultraListView.Appearance.BackColorDisabled = appearance["ListViewDisabledBackground"];
            ultraListView.Appearance.ForeColorDisabled = appearance["ListViewDisabledForeground"];

            ultraListView.ViewSettingsDetails.ColumnHeaderAppearance.BackColor = appearance["ListViewColumnHeaderBackground"];
            ultraListView.ViewSettingsDetails.ColumnHeaderAppearance.ForeColor = appearance["ListViewColumnHeaderForeground"];
            ultraListView.ViewSettingsDetails.ColumnHeaderAppearance.BorderColor = appearance["ListViewColumnHeaderBorder"];
            // The standard header style is set so the column header colors given above are the
            // ones drawn.
            ultraListView.ViewSettingsDetails.ColumnHeaderStyle = HeaderStyle.Standard;

            ultraListView.ItemSettings.Appearance.BackColor = appearance["ListViewItemsBackground"];
            ultraListView.ItemSettings.Appearance.ForeColor = appearance["ListViewItemsForeground"];
            ultraListView.ItemSettings.Appearance.BorderColor = appearance["ListViewItemsBorder"];
            ultraListView.ItemSettings.Appearance.BackColorDisabled = appearance["ListViewItemsDisabledBackground"];
            ultraListView.ItemSettings.Appearance.ForeColorDisabled = appearance["ListViewItemsDisabledForeground"];

            ultraListView.ItemSettings.HotTrackingAppearance.BackColor = appearance["ListViewHotTrackingBackground"];
            ultraListView.ItemSettings.HotTrackingAppearance.ForeColor = appearance["ListViewHotTrackingForeground"];
            ultraListView.ItemSettings.HotTrackingAppearance.BorderColor = appearance["ListViewHotTrackingBorder"];
            ultraListView.ItemSettings.HotTrackingAppearance.BackColorDisabled = appearance["ListViewHotTrackingDisabledBackground"];
            ultraListView.ItemSettings.HotTrackingAppearance.ForeColorDisabled = appearance["ListViewHotTrackingDisabledForeground"];

            ultraListView.ItemSettings.SelectedAppearance.BackColor = appearance["ListViewSelectedItemBackground"];
            ultraListView.ItemSettings.SelectedAppearance.ForeColor = appearance["ListViewSelectedItemForeground"];
            ultraListView.ItemSettings.SelectedAppearance.BorderColor = appearance["ListViewSelectedItemBorder"];

            appearance.Apply(ultraListView.ScrollBarLook);

            // Removing before adding keeps a single subscription when the same list view is styled
            // more than once.
            ultraListView.ToolTipDisplaying -= OnListViewToolTipDisplaying;
            ultraListView.ToolTipDisplaying += OnListViewToolTipDisplaying;

            return State.Supported;
        }

        /// <summary>
        /// Shared by the panel, formatted text editor, combo, tree, grid and list-view overloads.
        /// Only the disabled background is set on the main appearance; the enabled look comes from
        /// the button, thumb and track colors.
        /// </summary>
        private static void Apply(this Appearance appearance, global::Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook)
        {
            scrollBarLook.Appearance.BackColorDisabled = appearance["ScrollBarDisabledBackground"];
            scrollBarLook.Appearance.ForeColor = appearance["ScrollBarButtonForeground"];
            scrollBarLook.Appearance.BorderColor = appearance["ScrollBarBorder"];
            scrollBarLook.ButtonAppearance.BackColor = appearance["ScrollBarButtonBackground"];
            scrollBarLook.ThumbAppearance.BackColor = appearance["ScrollBarThumb"];
            scrollBarLook.TrackAppearance.BackColor = appearance["ScrollBarTrack"];
        }

        /// <summary>
        /// Runs whenever the list view shows a tooltip. It finds the tooltip through two non-public
        /// properties and restyles it with the current application appearance. If either property
        /// is missing or null, the tooltip keeps its default look.
        /// </summary>
        private static void OnListViewToolTipDisplaying(object sender, ToolTipDisplayingEventArgs e)
        {
            var tooltipManager = GetPrivateProperty(sender, "TooltipManager");
            if (tooltipManager != null)
            {
                var tooltip = GetPrivateProperty(tooltipManager, "ToolTip") as global::Infragistics.Win.ToolTip;
                if (tooltip != null)
                {
                    GuiHost.GuiHost.Application.Appearance.ApplyTo(tooltip);
                }
            }
        }

        private static object GetPrivateProperty(object obj, string name)
        {
            // Searches only non-public instance properties, so a public property with the same
            // name is not found. A missing property gives null rather than an exception.
            return obj.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(obj);
        }
    }
}
