// Stand-in for the Infragistics control suite: the smaller controls, each built on the Windows Forms control that does
// the same work - UltraProgressBar on ProgressBar, UltraActivityIndicator on a marquee ProgressBar, UltraListView on
// ListView, UltraFormattedLinkLabel on LinkLabel, UltraCalendarCombo on DateTimePicker, UltraCombo on ComboBox,
// UltraToolTipManager on ToolTip - plus the dock manager (its areas and panes built in the host control) and the
// scroll bar look.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinScrollBar
{
    public class ScrollBarLook
    {
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance ButtonAppearance { get; set; } = new Appearance();
        public Appearance ThumbAppearance { get; set; } = new Appearance();
        public Appearance TrackAppearance { get; set; } = new Appearance();
    }
}

namespace Infragistics.Win.UltraWinProgressBar
{
    public class UltraProgressBar : ProgressBar
    {
        private readonly AppearanceHolder appearance;

        public UltraProgressBar()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance FillAppearance { get; set; } = new Appearance();
        public bool TextVisible { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
    }
}

namespace Infragistics.Win.UltraActivityIndicator
{
    /// <summary>A marquee progress bar that moves while its animation is enabled.</summary>
    public class UltraActivityIndicator : ProgressBar
    {
        private readonly AppearanceHolder appearance;

        public UltraActivityIndicator()
        {
            appearance = new AppearanceHolder(this);
            Style = ProgressBarStyle.Marquee;
            MarqueeAnimationSpeed = 0;
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance MarqueeFillAppearance { get; set; } = new Appearance();
        public UIElementBorderStyle BorderStyle { get; set; }

        /// <summary>
        /// Unlike the library's indicator, this is a marquee ProgressBar. Enabling sets a fixed
        /// marquee speed of 30 and disabling sets 0, and any positive speed reads back as enabled.
        /// </summary>
        public bool AnimationEnabled
        {
            get { return MarqueeAnimationSpeed > 0; }
            set { MarqueeAnimationSpeed = value ? 30 : 0; }
        }
    }
}

namespace Infragistics.Win.FormattedLinkLabel
{
    public class UltraFormattedLinkLabel : LinkLabel
    {
        private readonly AppearanceHolder appearance;
        private Appearance linkAppearance = new Appearance();
        private Appearance activeLinkAppearance = new Appearance();
        private Appearance visitedLinkAppearance = new Appearance();

        public UltraFormattedLinkLabel()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance LinkAppearance { get { return linkAppearance; } set { linkAppearance = value; ApplyLinkColors(); } }
        public Appearance ActiveLinkAppearance { get { return activeLinkAppearance; } set { activeLinkAppearance = value; ApplyLinkColors(); } }
        public Appearance VisitedLinkAppearance { get { return visitedLinkAppearance; } set { visitedLinkAppearance = value; ApplyLinkColors(); } }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ApplyLinkColors();
        }

        /// <summary>
        /// Only the ForeColor of each link appearance is used, and an empty one keeps LinkLabel's
        /// colour. A change made inside an appearance after it is assigned takes effect only when
        /// one of these setters runs again or the handle is created.
        /// </summary>
        private void ApplyLinkColors()
        {
            if (!linkAppearance.ForeColor.IsEmpty) LinkColor = linkAppearance.ForeColor;
            if (!activeLinkAppearance.ForeColor.IsEmpty) ActiveLinkColor = activeLinkAppearance.ForeColor;
            if (!visitedLinkAppearance.ForeColor.IsEmpty) VisitedLinkColor = visitedLinkAppearance.ForeColor;
        }
    }
}

namespace Infragistics.Win.UltraWinListView
{
    public class ListViewItemSettings
    {
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance HotTrackingAppearance { get; set; } = new Appearance();
        public Appearance SelectedAppearance { get; set; } = new Appearance();
    }

    public class ListViewSettingsDetails
    {
        public Appearance ColumnHeaderAppearance { get; set; } = new Appearance();
        public HeaderStyle ColumnHeaderStyle { get; set; }
    }

    public class ToolTipDisplayingEventArgs : CancelEventArgs
    {
        public ToolTipDisplayingEventArgs(ListViewItem item) { Item = item; }
        public ListViewItem Item { get; }
    }

    public delegate void ToolTipDisplayingEventHandler(object sender, ToolTipDisplayingEventArgs e);

    /// <summary>A list view that raises ToolTipDisplaying before it shows an item's tool tip.</summary>
    public class UltraListView : ListView
    {
        private readonly AppearanceHolder appearance;

        public UltraListView()
        {
            appearance = new AppearanceHolder(this);
            TooltipManager = new ListViewToolTipManager(this);
            ItemMouseHover += OnItemMouseHover;
            MouseLeave += (s, e) => TooltipManager.ToolTip.Hide();
        }

        public event ToolTipDisplayingEventHandler ToolTipDisplaying;

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        /// <summary>
        /// ItemSettings, ViewSettingsDetails and ScrollBarLook are only stored. ListView paints its
        /// items, headers and scroll bars itself, whatever their appearances hold.
        /// </summary>
        public ListViewItemSettings ItemSettings { get; } = new ListViewItemSettings();
        public ListViewSettingsDetails ViewSettingsDetails { get; } = new ListViewSettingsDetails();
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; } = new UltraWinScrollBar.ScrollBarLook();

        private ListViewToolTipManager TooltipManager { get; }

        private void OnItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Item?.ToolTipText)) return;
            var args = new ToolTipDisplayingEventArgs(e.Item);
            ToolTipDisplaying?.Invoke(this, args);
            if (args.Cancel) return;
            TooltipManager.ToolTip.ToolTipText = e.Item.ToolTipText;
            TooltipManager.ToolTip.Show(Cursor.Position);
        }

        private sealed class ListViewToolTipManager
        {
            public ListViewToolTipManager(Control owner) { ToolTip = new ToolTip(owner); }

            internal ToolTip ToolTip { get; }
        }
    }
}

namespace Infragistics.Win.UltraWinSchedule
{
    public class CalendarLook
    {
        public Appearance ActiveDayAppearance { get; set; } = new Appearance();
        public Appearance DayAppearance { get; set; } = new Appearance();
        public Appearance MonthHeaderAppearance { get; set; } = new Appearance();
        public Appearance DayOfWeekHeaderAppearance { get; set; } = new Appearance();
        public Appearance SelectedDayAppearance { get; set; } = new Appearance();
        public Appearance TrailingDaysAppearance { get; set; } = new Appearance();
        public Appearance TodayAppearance { get; set; } = new Appearance();
    }

    /// <summary>A date picker with a drop-down month calendar.</summary>
    public class UltraCalendarCombo : DateTimePicker
    {
        private readonly AppearanceHolder appearance;

        public UltraCalendarCombo()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        /// <summary>
        /// CalendarLook and the appearance, border, button and draw-filter settings below are only
        /// stored. DateTimePicker draws itself and its drop-down calendar unchanged.
        /// </summary>
        public CalendarLook CalendarLook { get; } = new CalendarLook();
        public Appearance DropDownAppearance { get; set; } = new Appearance();
        public Appearance MonthPopupAppearance { get; set; } = new Appearance();
        public Appearance MonthScrollButtonAppearance { get; set; } = new Appearance();
        public Appearance DateButtonAppearance { get; set; } = new Appearance();
        public Appearance DateButtonAreaAppearance { get; set; } = new Appearance();
        public UIElementBorderStyle BorderStyle { get; set; }
        public UIElementBorderStyle BorderStyleCalendar { get; set; }
        public UIElementBorderStyle BorderStyleDropDown { get; set; }
        public UIElementBorderStyle BorderStyleMonthHeader { get; set; }
        public UIElementBorderStyle BorderStyleMonthPopup { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool UseAppStyling { get; set; }
    }
}

namespace Infragistics.Win.UltraWinSchedule.MonthViewMulti
{
    /// <summary>The drop-down button element of a calendar combo, as a draw filter sees it.</summary>
    public class CalendarDropDownButtonUIElement : UIElement
    {
        public CalendarDropDownButtonUIElement(UIElement parent) : base(parent, null, Rectangle.Empty, parent?.Control) { }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>A combo box whose drop-down list is laid out like a grid.</summary>
    public class UltraCombo : ComboBox
    {
        /// <summary>
        /// This grid is never shown or attached to the combo, so settings made through
        /// DisplayLayout do not change the plain ComboBox list that drops down.
        /// </summary>
        private readonly UltraGrid dropDownGrid = new UltraGrid();

        private readonly AppearanceHolder appearance;

        public UltraCombo()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public UltraGridLayout DisplayLayout { get { return dropDownGrid.DisplayLayout; } }
        public Appearance ButtonAppearance { get; set; } = new Appearance();
    }
}

namespace Infragistics.Win.UltraWinToolTip
{
    public enum ToolTipDisplayStyle { Default, Standard, BalloonTip, Office2007, WindowsVista }
    public enum ToolTipImage { None, Default, Error, Info, Warning, Question }

    public class UltraToolTipInfo
    {
        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            ToolTipText = toolTipText;
            ToolTipImage = toolTipImage;
            ToolTipTitle = toolTipTitle;
            Enabled = enabled;
        }

        public string ToolTipText { get; set; }
        public ToolTipImage ToolTipImage { get; set; }
        public string ToolTipTitle { get; set; }
        public DefaultableBoolean Enabled { get; set; }
    }

    /// <summary>Gives controls tool tips, built on the Windows Forms ToolTip.</summary>
    public class UltraToolTipManager : Component
    {
        private readonly System.Windows.Forms.ToolTip tip = new System.Windows.Forms.ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> infos = new Dictionary<Control, UltraToolTipInfo>();

        public UltraToolTipManager() { }

        public UltraToolTipManager(IContainer container) : this() { container?.Add(this); }

        public ContainerControl ContainingControl { get; set; }

        public ToolTipDisplayStyle DisplayStyle
        {
            // Only BalloonTip is kept. Every other style gives a standard tip and reads back as
            // Standard.
            get { return tip.IsBalloon ? ToolTipDisplayStyle.BalloonTip : ToolTipDisplayStyle.Standard; }
            set { tip.IsBalloon = value == ToolTipDisplayStyle.BalloonTip; }
        }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            infos[control] = info;
            // One ToolTip serves every control, so the title and icon set here replace those of
            // all controls, and a later info without a title keeps the earlier title; the library
            // keeps them per control. Question and Default images show no icon.
            tip.SetToolTip(control, info == null || info.Enabled == DefaultableBoolean.False ? null : info.ToolTipText);
            if (info != null && !string.IsNullOrEmpty(info.ToolTipTitle)) tip.ToolTipTitle = info.ToolTipTitle;
            if (info != null) tip.ToolTipIcon = info.ToolTipImage == ToolTipImage.Error ? ToolTipIcon.Error
                : info.ToolTipImage == ToolTipImage.Warning ? ToolTipIcon.Warning
                : info.ToolTipImage == ToolTipImage.Info ? ToolTipIcon.Info : ToolTipIcon.None;
        }

        public UltraToolTipInfo GetUltraToolTip(Control control)
        {
            UltraToolTipInfo info;
            return infos.TryGetValue(control, out info) ? info : null;
        }

        public void ResetUltraToolTip(Control control)
        {
            infos.Remove(control);
            tip.SetToolTip(control, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace Infragistics.Win.UltraWinDock
{
    public enum WindowStyle { Default, Standard, Office2003, VisualStudio2005, Office2007, WindowsVista }
    public enum DockAreaLayoutStyle { Default, FillContainer, SizeToControl }
    public enum PaneDoubleClickAction { Default, None, ToggleDockState, ToggleMaximize }
    public enum ChildPaneStyle { TabGroup, HorizontalSplit, VerticalSplit, SlidingGroup }
    public enum DockedLocation { Floating, DockedLeft, DockedRight, DockedTop, DockedBottom }

    public class DockablePaneSettings
    {
        public DefaultableBoolean AllowDockAsTab { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowDragging { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowPin { get; set; }
        public DefaultableBoolean AllowClose { get; set; }
        public DefaultableBoolean ShowCaption { get; set; }
        public PaneDoubleClickAction DoubleClickAction { get; set; }
        public Appearance TabAppearance { get; } = new Appearance();
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance SelectedTabAppearance { get; set; } = new Appearance();
    }

    /// <summary>
    /// The dock manager's settings and docked areas. Once its host control has a handle, the areas are built in it:
    /// an area fills the host (FillContainer) or docks at its side, a group shows its panes as tabs (TabGroup),
    /// side by side (HorizontalSplit) or one above the other (VerticalSplit) in their sizes, the last one taking
    /// the rest, and each control pane's control fills a DockableWindow, hidden while the pane is closed.
    /// </summary>
    public class UltraDockManager : Component, ISupportInitialize
    {
        private Control hostControl;

        /// <summary>
        /// Pane settings, DefaultPaneSettings, WindowStyle and the other manager settings are only
        /// stored, so the user cannot drag, float, pin or close panes here.
        /// </summary>
        public WindowStyle WindowStyle { get; set; }
        public UIElementButtonStyle CaptionButtonStyle { get; set; }
        public DefaultableBoolean ShowMenuButton { get; set; }
        public UltraWinTabs.TabStyle UnpinnedTabStyle { get; set; }
        public UIElementBorderStyle BorderStyleUnpinnedTabArea { get; set; }
        public DockAreaLayoutStyle LayoutStyle { get; set; }

        public Control HostControl
        {
            get { return hostControl; }
            set
            {
                hostControl = value;
                EventHandler build = null;
                // The areas are built once, on the host's first HandleCreated. Areas added later
                // are never built, and if the handle already exists when HostControl is set,
                // nothing appears until the handle is created again.
                build = (sender, e) =>
                {
                    hostControl.HandleCreated -= build;
                    foreach (DockAreaPane area in DockAreas)
                    {
                        Control built = Build(area);
                        built.Dock = LayoutStyle == DockAreaLayoutStyle.FillContainer ? DockStyle.Fill
                            : (DockStyle)Enum.Parse(typeof(DockStyle), area.DockedLocation.ToString().Replace("Docked", string.Empty));
                        hostControl.Controls.Add(built);
                        // Docking runs from the back: the filling area last.
                        built.BringToFront();
                    }
                };
                hostControl.HandleCreated += build;
            }
        }
        public Size ImageSizeTab { get; set; }
        public bool UseDefaultContextMenus { get; set; }
        public DockablePaneSettings DefaultPaneSettings { get; } = new DockablePaneSettings();
        public DockAreasCollection DockAreas { get; } = new DockAreasCollection();

        public void BeginInit() { }

        public void EndInit() { }

        private static Control Build(DockablePaneBase pane)
        {
            var controlPane = pane as DockableControlPane;
            if (controlPane != null)
            {
                var window = new DockableWindow { Pane = controlPane, Text = pane.Text, Visible = !controlPane.Closed };
                controlPane.Window = window;
                if (controlPane.Control != null)
                {
                    controlPane.Control.Dock = DockStyle.Fill;
                    window.Controls.Add(controlPane.Control);
                }

                return window;
            }

            var group = (DockableGroupPane)pane;
            // SlidingGroup is shown as tabs, the same as TabGroup.
            if (group.ChildPaneStyle == ChildPaneStyle.TabGroup || group.ChildPaneStyle == ChildPaneStyle.SlidingGroup)
            {
                var tabs = new TabControl();
                foreach (DockablePaneBase child in group.Panes)
                {
                    var page = new TabPage(child.Text);
                    Control built = Build(child);
                    built.Dock = DockStyle.Fill;
                    page.Controls.Add(built);
                    tabs.TabPages.Add(page);
                }

                return tabs;
            }

            var panel = new Panel();
            foreach (DockablePaneBase child in group.Panes)
            {
                Control built = Build(child);
                built.Size = child.Size;
                built.Dock = child == group.Panes[group.Panes.Count - 1] ? DockStyle.Fill
                    : group.ChildPaneStyle == ChildPaneStyle.HorizontalSplit ? DockStyle.Left : DockStyle.Top;
                panel.Controls.Add(built);
                built.BringToFront();
            }

            return panel;
        }
    }

    public abstract class DockablePaneBase
    {
        protected DockablePaneBase(string key) { Key = key; }

        public string Key { get; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public Size Size { get; set; }
        public Size MinimumSize { get; set; }
        public DockablePaneSettings Settings { get; } = new DockablePaneSettings();
    }

    public class DockableControlPane : DockablePaneBase
    {
        public DockableControlPane(string key) : base(key) { }

        public Control Control { get; set; }
        public string ToolTipTab { get; set; }

        /// <summary>Whether the pane is closed; a closed pane's control (and window, once built) is hidden.</summary>
        public bool Closed
        {
            get { return closed; }
            set
            {
                closed = value;
                if (Control != null) Control.Visible = !value;
                if (Window != null) Window.Visible = !value;
            }
        }

        internal DockableWindow Window { get; set; }

        private bool closed;
    }

    /// <summary>The window that hosts the control of a docked pane.</summary>
    public class DockableWindow : Control
    {
        /// <summary>
        /// The window is a plain Control with no caption bar or buttons, so the pane Text set on it
        /// is never painted.
        /// </summary>
        public DockableControlPane Pane { get; set; }
    }

    public class DockableGroupPane : DockablePaneBase
    {
        public DockableGroupPane(string key) : base(key) { }

        public ChildPaneStyle ChildPaneStyle { get; set; }
        public DockablePanesCollection Panes { get; } = new DockablePanesCollection();
    }

    public class DockAreaPane : DockableGroupPane
    {
        public DockAreaPane(DockedLocation dockedLocation, string key) : base(key) { DockedLocation = dockedLocation; }

        public DockedLocation DockedLocation { get; }
    }

    public class DockablePanesCollection : List<DockablePaneBase> { }

    public class DockAreasCollection : List<DockAreaPane> { }
}
