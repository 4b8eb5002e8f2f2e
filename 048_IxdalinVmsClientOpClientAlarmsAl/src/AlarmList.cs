/*
 * Shows alarms in an Infragistics grid and keeps the grid's rows, the alarm ids, the selection,
 * blinking and user layout in step. Callers on the GUI thread add, update and remove alarms by
 * InstanceId. Each of these calls updates both the bound data source and the idToRow map, which
 * every later lookup by id relies on. New alarms go to the top row. Two 500 ms timers limit how
 * often the grid scrolls or repaints when many alarms arrive or leave at once. User clicks and
 * keys come back out as the SelectionChangedByUser and SelectionDoubleClicked events, and the
 * header context menu shows or hides columns and turns column moving on or off.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.HostApplication.Gui.InfragisticsTools;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;
using Ixdalin.Vms.Shared.UserService;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using log4net;
using Appearance = Infragistics.Win.Appearance;
using Timer = System.Windows.Forms.Timer;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    internal partial class AlarmList : IxdalinControl, IUserPreferences, IAlarmListControl
    {
        #region members

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmList));

        #region Member Fields

        /// <summary>
        /// Read on each double-click, so a change in the user's alarm-processing right takes effect
        /// at once.
        /// </summary>
        private readonly IUserPermissions userPermissions;
        private readonly ITimeZoneService timeZoneService;
        private readonly IContextMenuProviderMgr contextMenuMgr;
        /// <summary>
        /// Key under which the grid layout is stored inside the UserPreferences returned and
        /// accepted by the UserPreferences property.
        /// </summary>
        private const string GrididAlarmlist = "ALARMLIST";
        /// <summary>
        /// Menu item ids, compared in GridHeaderCtxMenuProviderMenuItemClicked to tell the lock
        /// entry (100) from a column entry (99); the separator uses 0 and matches neither.
        /// </summary>
        private const int MenuidLockcolumns = 100;
        private const int MenuidGridcolumn = 99;
        private readonly GridHeaderCtxMenuProvider gridHeaderCtxMenuProvider;
        /// <summary>
        /// Set only by Stop; once true, exceptions inside Add and Remove are logged instead of
        /// rethrown.
        /// </summary>
        private bool shuttingDown;
        private readonly BlinkingProvider blinkingProvider = new BlinkingProvider(500);
        /// <summary>
        /// Ids of alarms added with hasHigherPrioThanSelectedOnes; they blink until the Selection
        /// setter clears this list.
        /// </summary>
        private readonly ICollection<InstanceId> blinkingAlarms = new List<InstanceId>();
        private Color blinkingBackground;
        private DockableControlPaneBlinker alarmBlinker;
        private readonly Timer scrollTimer;
        private readonly Timer refreshTimer;
        private Timer selectionSendTimer;
        /// <summary>
        /// Set when an Add arrives while scrollTimer runs, so the tick performs one catch-up scroll
        /// instead of one per alarm.
        /// </summary>
        private bool scrollRequired;
        private bool refreshRequired;
        /// <summary>
        /// These two Appearance objects are shared by the state cells of all rows, so changing
        /// their BackColor in OnAppearanceChanged recolors every row at once.
        /// </summary>
        private readonly Appearance cellAlarmStateActiveAppearance;
        private readonly Appearance cellAlarmStateAcceptedAppearance;
        /// <summary>
        /// Maps each alarm id to its grid row. Entries are added in Add and removed in Remove or
        /// Reset; alarms that are not in this map are skipped by update, focus and selection calls.
        /// </summary>
        private readonly IDictionary<InstanceId, UltraGridRow> idToRow = new Dictionary<InstanceId, UltraGridRow>();
        #endregion
        #endregion

        #region constructors

        /// <summary>
        /// Parameterless constructor used only to build the controls, without services or runtime
        /// wiring.
        /// </summary>
        private AlarmList()
        {
            InitializeComponent();
        }

        public AlarmList(IContextMenuProviderMgr contextMenuMgr, IUserPermissions userPermissions, ITimeZoneService timeZoneService)
        {
            this.contextMenuMgr = contextMenuMgr;
            this.userPermissions = userPermissions;
            this.timeZoneService = timeZoneService;
            shuttingDown = false;
            InitializeComponent();
            // In the designer, the services and runtime wiring below are skipped, so the readonly
            // fields set after this point stay null.
            if (DesignMode)
            {
                return;
            }

            gridHeaderCtxMenuProvider = new GridHeaderCtxMenuProvider(this);
            gridHeaderCtxMenuProvider.MenuItemClicked += GridHeaderCtxMenuProviderMenuItemClicked;
            gridHeaderCtxMenuProvider.MenuItemClicked += GridHeaderCtxMenuProviderMenuItemClicked;

            GridHelper.Init(ultraGridAlarms);

            cellAlarmStateAcceptedAppearance = new Appearance
                                               {
                                                   Image = Resource.Alarm_16
                                               };


            cellAlarmStateActiveAppearance = new Appearance
                                             {
                                                 Image = Resource.AlarmActive_16
                                             };

            // Windows Forms timers raise Tick on the GUI thread, so the tick handlers may touch
            // the grid directly.
            scrollTimer = new Timer { Interval = 500 };
            scrollTimer.Tick += ScrollTimerTick;

            refreshTimer = new Timer { Interval = 500 };
            refreshTimer.Tick += RefreshTimerTick;

            this.timeZoneService.SelectedTimeZoneChanged += OnSelectedTimeZoneChanged;
            blinkingProvider.OnStateChanged += OnBlinkingStateChanged;
        }
        #endregion

        #region internal functions

        /// <summary>
        /// Called on each blink phase change; with no blinking alarms it does nothing, otherwise it
        /// alternates their rows between the theme's blinking background and the default.
        /// </summary>
        private void OnBlinkingStateChanged(bool isBlinkingOn)
        {
            if (blinkingAlarms.Count == 0)
            {
                return;
            }

            // A null color makes SetBlinkingAlarmsColor reset the back color rather than set one.
            SetBlinkingAlarmsColor(isBlinkingOn ? blinkingBackground : null);
        }

        private void SetBlinkingAlarmsColor(Color? color)
        {
            foreach (var alarm in blinkingAlarms)
            {
                UltraGridRow row;
                // An alarm may be in blinkingAlarms but already removed from the grid; such ids
                // are skipped.
                if (!idToRow.TryGetValue(alarm, out row))
                {
                    continue;
                }

                if (color.HasValue)
                {
                    row.Appearance.BackColor = color.Value;
                }
                else
                {
                    row.Appearance.ResetBackColor();
                }
            }
        }

        /// <summary>
        /// Rebuilds the displayed local time of every row from the stored UTC column, so changing
        /// the zone never compounds conversions. Example: a stored 12:00 UTC shown in a UTC+2 zone
        /// becomes 14:00, and switching to UTC-5 yields 07:00 from the same UTC value.
        /// </summary>
        private void OnSelectedTimeZoneChanged(object sender, EventArgs e)
        {
            foreach (object item in ultraDataSourceAlarms.Rows)
            {
                UltraDataRow row = item as UltraDataRow;
                if (row == null)
                {
                    continue;
                }

                var alarmTimeObj = row["ColAlarmDateTimeUtc"];
                // A row with no UTC time shows an empty time instead of a stale one.
                if (!(alarmTimeObj is DateTime))
                {
                    row["ColAlarmDateTime"] = "";
                    continue;
                }

                DateTime alarmTime = (DateTime)alarmTimeObj;
                row["ColAlarmDateTime"] = TimeZoneInfo.ConvertTimeFromUtc(alarmTime, timeZoneService.SelectedTimeZone);
            }
        }

        /// <summary>
        /// Fires once, 500 ms after an immediate refresh in Remove, and repaints again only if more
        /// removals came in meanwhile.
        /// </summary>
        private void RefreshTimerTick(object sender, EventArgs e)
        {
            refreshTimer.Stop();
            if (refreshRequired)
            {
                ultraGridAlarms.Refresh();
            }

            refreshRequired = false;
        }

        /// <summary>
        /// Scrolls to row 0 because Add moves each new alarm to the top. Example: three alarms
        /// added within 100 ms scroll once for the first and once more on this tick, not three
        /// times.
        /// </summary>
        private void ScrollTimerTick(object sender, EventArgs e)
        {
            scrollTimer.Stop();
            if (scrollRequired && ultraGridAlarms.Rows.Count > 0)
            {
                UltraGridRow row = ultraGridAlarms.Rows[0];
                ultraGridAlarms.ActiveRowScrollRegion.ScrollRowIntoView(row);
            }

            scrollRequired = false;
        }

        /// <summary>
        /// Unhooks the time zone and timer events so the service no longer calls back into a
        /// disposed control; disposing components also disposes the data source created with that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.timeZoneService != null)
                {
                    this.timeZoneService.SelectedTimeZoneChanged -= OnSelectedTimeZoneChanged;
                }
                if (scrollTimer != null)
                {
                    scrollTimer.Tick -= ScrollTimerTick;
                }

                if (refreshTimer != null)
                {
                    refreshTimer.Tick -= RefreshTimerTick;
                }

                if (components != null)
                {
                    components.Dispose();
                }

                if (alarmBlinker != null)
                {
                    alarmBlinker.Dispose();
                }

                blinkingProvider.Dispose();
            }

            base.Dispose(disposing);
        }


        private void UltraGridAlarmsDoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {

        }

        private void UltraGridAlarmsDoubleClickCell(object sender, DoubleClickCellEventArgs e)
        {
            OnAlarmsDoubleClick(sender, e);
        }

        /// <summary>
        /// Applies theme colors to the shared state appearances and the blinking color, then
        /// installs a new draw filter each time it is called.
        /// </summary>
        public override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            this.cellAlarmStateAcceptedAppearance.BackColor = appearance["AlarmListStateAcceptedBackground"];
            this.cellAlarmStateActiveAppearance.BackColor = appearance["AlarmListStateActiveBackground"];
            this.blinkingBackground = appearance["AlarmListBlinkingBackground"];

            GridHelper.SetAppearance(ultraGridAlarms, appearance);

            ultraGridAlarms.DisplayLayout.BorderStyle = UIElementBorderStyle.None;
            ultraGridAlarms.DrawFilter = new CompoundDrawFilter(
                new AlarmListDrawFilter("ColAlarmCategory")
                , new FocusRectDrawFilter());
        }

        /// <summary>
        /// Opens the column context menu only for a right-click on a column header. It returns
        /// false only when the right-click point maps to no UI element; left clicks and right
        /// clicks elsewhere return true, so MouseUp still schedules a selection event.
        /// </summary>
        private bool ShowContextMenu(UltraGrid ultraGrid, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                UIElement element = ultraGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
                if (element == null)
                {
                    Logger.Debug("Couldn't retrieve UIElement!");
                    return false;
                }

                if (element.GetContext(typeof(Infragistics.Win.UltraWinGrid.ColumnHeader)) != null)
                {
                    // Rebuilt before each display so check marks follow the current hidden state
                    // and move lock.
                    gridHeaderCtxMenuProvider.MenuEntries = CreateMenuEntries(ultraGrid);

                    var point = ultraGrid.PointToScreen(new Point(e.X, e.Y));
                    this.contextMenuMgr.Trigger(this, point);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one check entry per column not excluded from the column chooser, checked when the
        /// column is visible. Name, state and event-name columns are added as not enabled, so they
        /// cannot be hidden this way. A separator follows, then the lock entry, which is checked
        /// when columns may be moved within the band.
        /// </summary>
        private static ArrayList CreateMenuEntries(UltraGrid gridControl)
        {
            ArrayList entries = new ArrayList();
            foreach (UltraGridColumn column in gridControl.DisplayLayout.Bands[0].Columns)
            {
                if (column.ExcludeFromColumnChooser == ExcludeFromColumnChooser.True)
                {
                    continue;
                }
                entries.Add(new MenuItemData(
                    MenuidGridcolumn
                    , column.Header.Caption
                    , !column.Hidden
                    , (column.Key != "ColAlarmName" && column.Key != "ColAlarmState" && column.Key != "ColEventName")
                    , new MenuItemTag(gridControl, column.Key)));
            }
            // Separator entry with id 0; the click handler ignores it.
            entries.Add(new MenuItemData(0, @"-", false, true, null));
            entries.Add(new MenuItemData(
                MenuidLockcolumns
                , Resources.MenuItemLockCol
                , gridControl.DisplayLayout.Override.AllowColMoving == AllowColMoving.WithinBand
                , true
                , new MenuItemTag(gridControl, null)));
            return entries;
        }

        /// <summary>
        /// Raises SelectionDoubleClicked only if the user may process alarms and someone has
        /// subscribed; the event carries null arguments.
        /// </summary>
        private void OnAlarmsDoubleClick(object sender, EventArgs e)
        {
            if (IsAlarmProcessingPermitted && SelectionDoubleClicked != null)
            {
                SelectionDoubleClicked(this, null);
            }
        }

        private bool IsAlarmProcessingPermitted
        {
            get { return userPermissions.AlarmProcessing; }
        }


        private void UltraGridAlarmsInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridLayout layout = e.Layout;
            // Formats the time column with the current culture's date and time pattern.
            layout.Bands[0].Columns["ColAlarmDateTime"].FormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
            layout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
        }

        /// <summary>
        /// Runs once per burst of mouse clicks: MouseUp restarts this 200 ms timer, so only a click
        /// followed by 200 ms of quiet raises SelectionChangedByUser.
        /// </summary>
        private void SelectionSendTimerTick(object sender, EventArgs e)
        {
            selectionSendTimer.Stop();
            Logger.Debug("Fire SelectionChagned");
            if (SelectionChangedByUser != null)
            {
                SelectionChangedByUser(this, null);
            }
        }

        /// <summary>
        /// Clicking a cell in an unselected row makes that row the only selection and the active
        /// row; a click in an already selected row leaves a multi-selection intact.
        /// </summary>
        private void UltraGridAlarmsAfterCellActivate(object sender, EventArgs e)
        {
            var cell = ultraGridAlarms.ActiveCell;
            if (!cell.Row.Selected)
            {
                ultraGridAlarms.Selected.Rows.Clear();
                cell.Row.Selected = true;
                ultraGridAlarms.ActiveRow = cell.Row;
            }
        }

        /// <summary>
        /// Raised on every key release, unlike mouse clicks, which are delayed by
        /// selectionSendTimer.
        /// </summary>
        private void UltraGridAlarmsKeyUp(object sender, KeyEventArgs e)
        {
            Logger.Debug("Fire SelectionChagned");
            if (SelectionChangedByUser != null)
            {
                SelectionChangedByUser(this, null);
            }
        }

        private void UltraGridAlarmsMouseUp(object sender, MouseEventArgs e)
        {
            if (!ShowContextMenu(ultraGridAlarms, e))
            {
                return;
            }

            // The timer is created on the first click; later clicks stop and restart it, which
            // pushes the event back another 200 ms.
            if (selectionSendTimer == null)
            {
                selectionSendTimer = new Timer();
                selectionSendTimer.Tick += SelectionSendTimerTick;
                selectionSendTimer.Interval = 200;
                selectionSendTimer.Start();
            }
            else
            {
                selectionSendTimer.Stop();
                selectionSendTimer.Start();
            }
        }

        /// <summary>
        /// Static because the tag carries the grid to change. A column entry sets Hidden to the
        /// opposite of its check state; the lock entry allows moving within the band when checked
        /// and forbids it otherwise.
        /// </summary>
        private static void GridHeaderCtxMenuProviderMenuItemClicked(MenuItemData itemData)
        {
            MenuItemTag tag = (MenuItemTag)itemData.Tag;
            if (itemData.Id == MenuidGridcolumn)
            {
                tag.UltraGrid.DisplayLayout.Bands[0].Columns[tag.ColumnKey].Hidden = !itemData.IsChecked;
            }
            else if (itemData.Id == MenuidLockcolumns)
            {
                tag.UltraGrid.DisplayLayout.Override.AllowColMoving = itemData.IsChecked ? AllowColMoving.WithinBand : AllowColMoving.NotAllowed;
            }
        }

        private void UltraGridAlarmsKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+A does not select all.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
            {
                // BeginUpdate and EndUpdate stop the grid from repainting for each row added to
                // the selection.
                ultraGridAlarms.BeginUpdate();
                ultraGridAlarms.Selected.Rows.AddRange((UltraGridRow[])ultraGridAlarms.Rows.All);
                ultraGridAlarms.EndUpdate();
            }
        }

        #endregion

        #region IUserPreferences Members
        public UserPreferences UserPreferences
        {
            get
            {
                var prefs = new UserPreferences();
                prefs.OfTypeUserPreferences()[GrididAlarmlist] = GridHelper.GetUserPreferences(ultraGridAlarms);
                // Stores true when columns may be moved within the band; GetLockState maps it back
                // the same way.
                prefs.OfTypeBool()["LockAlarmColumns"] = ultraGridAlarms.DisplayLayout.Override.AllowColMoving == AllowColMoving.WithinBand;
                return prefs;
            }
            set
            {
                GridHelper.SetUserPreferences(ultraGridAlarms, value.OfTypeUserPreferences()[GrididAlarmlist]);
                ultraGridAlarms.DisplayLayout.Override.AllowColMoving = GetLockState(value, "LockAlarmColumns");
            }
        }

        /// <summary>
        /// A missing key reads as false and gives NotAllowed.
        /// </summary>
        private static AllowColMoving GetLockState(UserPreferences prefs, string key)
        {
            return prefs.OfTypeBool()[key, false] ? AllowColMoving.WithinBand : AllowColMoving.NotAllowed;
        }
        #endregion

        #region IAlarmListControl Members

        /// <summary>
        /// Removes each alarm through Remove so grid rows are deleted too; ToList takes a copy of
        /// the keys first, because Remove changes idToRow during the loop.
        /// </summary>
        public void Reset()
        {
            // Grid access is allowed only on the GUI thread; a call from any other thread throws
            // before touching the grid.
            if (ultraGridAlarms.InvokeRequired)
            {
                throw new ApplicationException("Only to be called from GUI Thread");
            }

            foreach (var id in idToRow.Keys.ToList())
            {
                Remove(id);
            }

            idToRow.Clear();
        }

        public bool ContainsAlarm(InstanceId alarmId)
        {
            return idToRow.ContainsKey(alarmId);
        }

        /// <summary>
        /// Adds a data row, fills it, then finds the matching grid row by list index to set its
        /// per-cell appearance. The row is moved to the top and recorded in idToRow. Only the UTC
        /// time is kept as a DateTime; the display column is filled with local time in the selected
        /// zone. The row's Tag holds the id so the Selection getter can map rows back to alarms.
        /// </summary>
        public void Add(InstanceId alarmId, int priority, string infoText, string eventName, string deviceNames, string workflowDocument,
            string title, string state, DateTime utcTime, Color alarmColor, Image img, string serverDisplayName, string additionalDataValues, bool hasHigherPrioThanSelectedOnes)
        {
            if (ultraGridAlarms.InvokeRequired)
            {
                throw new ApplicationException("Only to be called from GUI Thread");
            }

            ultraGridAlarms.BeginUpdate();
            try
            {
                UltraDataRow row = ultraDataSourceAlarms.Rows.Add();
                row["ColAlarmId"] = alarmId.ObjectId;
                row["ColAlarmName"] = title;
                row["ColAlarmState"] = state;
                row["ColAlarmPrio"] = priority;
                row["ColAlarmDateTime"] = TimeZoneInfo
                    .ConvertTimeFromUtc(utcTime, timeZoneService.SelectedTimeZone).ToString();
                row["ColAlarmDateTimeUtc"] = utcTime;
                row["ColDeviceState"] = infoText;
                row["ColAlarmEventType"] = eventName;
                row["ColAlarmObject"] = deviceNames;
                row["ColAlarmWorkflow"] = workflowDocument;
                row["ColServerName"] = serverDisplayName;
                row["ColMetaData"] = additionalDataValues;
                row.Tag = alarmId;
                UltraGridRow newRow = ultraGridAlarms.Rows.GetRowWithListIndex(row.Index);
                newRow.Cells["ColMetaData"].Appearance.TextTrimming = TextTrimming.EllipsisPath;
                var alarmColumn = newRow.Cells["ColAlarmCategory"];
                // Color.Empty leaves the category cell with default colors; otherwise the color is
                // also set for the selected and active states, so selection does not hide it.
                if (alarmColor != Color.Empty)
                {
                    alarmColumn.Appearance.BackColor = alarmColor;
                    alarmColumn.SelectedAppearance.BackColor = alarmColor;
                    alarmColumn.ActiveAppearance.BackColor = alarmColor;
                }
                if (img != null)
                {
                    alarmColumn.Appearance.Image = img;
                }
                //set alarm state icon
                newRow.Cells["ColAlarmState"].Appearance = cellAlarmStateActiveAppearance;

                // Moves the new row to index 0 so the newest alarm is shown at the top.
                ultraGridAlarms.Rows.Move(newRow, 0, false);
                idToRow[alarmId] = newRow;
                // Scrolls at once when no scroll happened in the last 500 ms; otherwise only flags
                // the tick to scroll once later.
                if (!scrollTimer.Enabled)
                {
                    ultraGridAlarms.ActiveRowScrollRegion.ScrollRowIntoView(newRow);
                    scrollTimer.Start();
                }
                else
                {
                    scrollRequired = true;
                }
                // A higher-priority alarm starts blinking on the next blink phase and keeps
                // blinking until the selection is next set.
                if (hasHigherPrioThanSelectedOnes)
                {
                    blinkingAlarms.Add(alarmId);
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown in normal operation; after Stop they are only logged.
                // EndUpdate below then runs in both cases.
                if (!shuttingDown)
                {
                    throw;
                }
                Logger.Error("Exception during shutdown of AlarmList: ", ex);
            }
            ultraGridAlarms.EndUpdate();
        }


        /// <summary>
        /// Changes the state text and picks the active or accepted shared appearance; an unknown id
        /// is logged and ignored.
        /// </summary>
        public void UpdateRow(InstanceId alarmId, string alarmState, bool activeAppearance)
        {
            if (ultraGridAlarms.InvokeRequired)
            {
                throw new ApplicationException("Only to be called from GUI Thread");
            }

            if (!idToRow.ContainsKey(alarmId))
            {
                Logger.Error("Updating a row that is not in list!");
                return;
            }

            ultraGridAlarms.BeginUpdate();

            var cell = idToRow[alarmId].Cells["ColAlarmState"];
            cell.Value = alarmState;
            cell.Appearance = activeAppearance ? cellAlarmStateActiveAppearance : cellAlarmStateAcceptedAppearance;
            ultraGridAlarms.EndUpdate();
        }

        /// <summary>
        /// Deletes the grid row without a confirmation prompt and drops the id from idToRow. An
        /// unknown id is only logged, so removing twice is harmless.
        /// </summary>
        public void Remove(InstanceId alarmId)
        {
            if (ultraGridAlarms.InvokeRequired)
            {
                throw new ApplicationException("Only to be called from GUI Thread");
            }

            if (!idToRow.ContainsKey(alarmId))
            {
                Logger.Warn("Something is fishy: Alarm to be removed does not exist!");
                return;
            }

            ultraGridAlarms.BeginUpdate();
            try
            {
                idToRow[alarmId].Delete(false);
                idToRow.Remove(alarmId);
            }
            catch (Exception ex)
            {
                if (!shuttingDown)
                {
                    throw;
                }
                Logger.Error("Exception during shutdown of AlarmList: ", ex);
            }
            ultraGridAlarms.EndUpdate();

            // Mirrors the scroll throttling in Add: repaint now if none happened in the last 500
            // ms, else let RefreshTimerTick repaint once.
            if (!refreshTimer.Enabled)
            {
                ultraGridAlarms.Refresh();
                refreshTimer.Start();
            }
            else
            {
                refreshRequired = true;
            }
        }

        #region	Event Handling
        public event EventHandler SelectionChangedByUser;
        public event EventHandler SelectionDoubleClicked;

        #endregion

        public IContextMenuProvider ContextMenuProvider
        {
            get { return gridHeaderCtxMenuProvider; }
        }

        /// <summary>
        /// Getter builds a new dictionary from the selected rows' Tag ids, with every value false;
        /// a row selected twice keeps the first entry. The setter makes the grid selection match
        /// the keys and clears all blinking.
        /// </summary>
        public ConcurrentDictionary<InstanceId, bool> Selection
        {
            get
            {
                SelectedRowsCollection selectedRows = ultraGridAlarms.Selected.Rows;
                ConcurrentDictionary<InstanceId, bool> result = new ConcurrentDictionary<InstanceId, bool>();
                foreach (UltraGridRow selectedRow in selectedRows)
                {
                    UltraDataRow row = selectedRow.ListObject as UltraDataRow;
                    if (row != null)
                    {
                        result.AddOrUpdate((InstanceId)row.Tag, key => false, (id, value) => value);
                    }
                }
                return result;
            }
            set
            {
                if (ultraGridAlarms.InvokeRequired)
                {
                    throw new ApplicationException("Only to be called from GUI Thread");
                }

                // Skips the work when the grid already shows exactly this selection, so an echo of
                // the user's own selection does not rebuild it.
                if (!SelectionChanged(value))
                {
                    return;
                }

                ultraGridAlarms.BeginUpdate();
                ultraGridAlarms.Selected.Rows.Clear();
                foreach (InstanceId id in value.Keys)
                {
                    // Ids not present in the grid are logged and skipped; the rest of the
                    // selection is still applied.
                    if (!idToRow.ContainsKey(id))
                    {
                        Logger.Error("Requested to select nonexisting alarm");
                        continue;
                    }

                    UltraGridRow row = idToRow[id];
                    row.Selected = true;
                    row.Activated = true;
                    Logger.Debug("select alarm " + id);
                }

                //all blinking alarms are selected so stop blinking and clear the list
                SetBlinkingAlarmsColor(null);
                blinkingAlarms.Clear();
                ultraGridAlarms.EndUpdate();
            }
        }

        /// <summary>
        /// Returns true on the first alarm whose selected state differs from the requested set.
        /// Example: with A selected and B not, the set {A} gives false and {A, B} gives true.
        /// Requested ids not in idToRow are not compared.
        /// </summary>
        private bool SelectionChanged(ConcurrentDictionary<InstanceId, bool> selection)
        {
            bool result = false;
            foreach (KeyValuePair<InstanceId, UltraGridRow> current in idToRow.ToList())
            {
                bool isSelected = selection.ContainsKey(current.Key);
                bool isRowSelected = current.Value.Selected;
                if ((isRowSelected && !isSelected) || (!isRowSelected && isSelected))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Stops blinking and sets shuttingDown, after which Add and Remove only log exceptions.
        /// </summary>
        public void Stop()
        {
            blinkingProvider.Dispose();
            alarmBlinker?.Dispose();
            shuttingDown = true;
        }

        /// <summary>
        /// Returns InstanceId.Empty when the grid is empty, no row is active, or the active row's
        /// Tag is not an InstanceId. The setter ignores unknown ids.
        /// </summary>
        public InstanceId FocusedRow
        {
            get
            {
                if (ultraGridAlarms.Rows.Count < 1 || ultraGridAlarms.ActiveRow == null || !(ultraGridAlarms.ActiveRow.Tag is InstanceId))
                {
                    return InstanceId.Empty;
                }
                return (InstanceId)ultraGridAlarms.ActiveRow.Tag;
            }
            set
            {
                if (!idToRow.ContainsKey(value))
                {
                    return;
                }
                ultraGridAlarms.ActiveRow = idToRow[value];
                Logger.Debug("focus alarm " + value);
            }
        }

        public bool AlarmTabBlinkingEnabled
        {
            get
            {
                return false;
            }
            set
            {
                // The blinker is created on the first set; this cast requires Parent to be a
                // DockableWindow and throws otherwise.
                if (alarmBlinker == null)
                {
                    alarmBlinker = new DockableControlPaneBlinker(((DockableWindow)Parent).Pane, blinkingProvider);
                }
                alarmBlinker.TabBlinkingEnabled = value;
            }
        }

        public int CountRows
        {
            // Returns 0 when the grid has no rows collection.
            get { return ultraGridAlarms.Rows?.Count ?? 0; }
        }

        /// <summary>
        /// Only true has an effect: it asks the monitor form hosting this control, if any, to
        /// select it; false is ignored.
        /// </summary>
        public bool AlarmListVisibility
        {
            set
            {
                if (value)
                {
                    IMonitorForm monitor = MonitorService.FindMonitorForm(this);
                    monitor?.SelectControl(this);
                }
            }
        }
        #endregion

        /// <summary>
        /// Attached to each header menu entry so the static click handler knows which grid to
        /// change and which column; ColumnKey is null for the lock entry.
        /// </summary>
        internal sealed class MenuItemTag
        {
            public UltraGrid UltraGrid;
            public string ColumnKey;

            internal MenuItemTag(UltraGrid ultraGrid, string columnKey)
            {
                UltraGrid = ultraGrid;
                ColumnKey = columnKey;
            }
        }
    }
}
