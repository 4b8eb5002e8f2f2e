/*
 * Shows the event rows of the selected event tree node in a grid, where the user edits alarm, log
 * and script schedules and scripts, clones, deletes and renames rows, edits compound events, and
 * sets per-state map display options. After DataAccessor and EventStateOnMapDataAccessor are set
 * and Init has run, OnActivate/Reload builds the schedule and script drop-downs, and
 * OnShowData(node) loads the node's event model from the dataModel cache or the accessor and syncs
 * the grid rows to it. Each edit is written into the EventGridData object held in the row's Tag,
 * marked dirty, and announced through DataChanged. BeforeAccept saves through both accessors, and
 * AfterAccept empties the caches. During a grid copy/paste, isBulkUpdating holds back dialogs and
 * per-cell reloads, and one collected warning is shown at the end.
 */
using System.Linq;

namespace Ixdalin.Vms.Config.AlarmConfiguration.Events
{
    #region Using-Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.RuntimeExtension;
    using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
    using Ixdalin.Vms.Core.EventTree;
    using Ixdalin.Vms.Filter;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;
    using log4net;
    using ObjectRepository.Packages.Devices;
    using ObjectRepository.Packages.EventsAndAlarms;
    using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

    #endregion

    internal partial class EventsCtrl : IxdalinControl, IGridContextMenuBuilder
    {
        #region Members

        /// <summary>
        /// Group keys. InitializeComponent uses them to create the grid groups and Init looks the
        /// groups up by them to set captions, so both uses must agree.
        /// </summary>
        private const string GrpDevice = "DeviceGroup";
        private const string GrpNetwork = "NetworkGroup";
        private const string GrpAlarm = "AlarmGroup";
        private const string GrpLog = "LogGroup";
        private const string GrpScript = "ScriptGroup";
        private const string GrpEventOptions = "EventOptionsGroup";

        /// <summary>
        /// Column keys shared by the grid columns and the UltraDataSource columns. UpdateRow writes
        /// each row's values under these keys, and the cell handlers compare e.Cell.Column.Key with
        /// them.
        /// </summary>
        private const string ColDeviceName = "DeviceName";
        private const string ColNetworkAddress = "NetworkAddress";
        private const string ColAlarmSchedule = "AlarmSchedule";
        private const string ColLogSchedule = "LogSchedule";
        private const string ColScriptSchedule = "ScriptSchedule";
        private const string ColScriptName = "ScriptName";
        private const string ColAdditionalData = "AdditionalData";
        private const string ColEventDataCondition = "EventDataCondition";

        private static readonly ILog Logger = LogManager.GetLogger(typeof(EventsCtrl));

        /// <summary>
        /// Cache behind the grid: event models per event type and condition, schedules, scripts and
        /// additional data models. Edits made on one node survive switching nodes until AfterAccept
        /// or Reload clears it.
        /// </summary>
        private readonly EventGridDataModel dataModel = new EventGridDataModel();
        /// <summary>
        /// Device names gathered while a copy/paste runs. A set means a device touched by several
        /// pasted cells is listed once in the final warning.
        /// </summary>
        private readonly ISet<string> devicesForLogScheduleWarningAfterBulkUpdate = new HashSet<string>();
        /// <summary>
        /// scheduleList gets only the AlwaysFirst and NeverSecond schedules, while allSchedulesList
        /// gets every schedule. Each list receives its own ValueListItem objects, built in
        /// InitScheduleDropDown.
        /// </summary>
        private readonly ValueList scheduleList = new ValueList();
        private readonly ValueList allSchedulesList = new ValueList();
        private readonly ValueList scriptList = new ValueList();
        /// <summary>
        /// Shared by OnShowData, BeforeAccept, AfterAccept and Cancel, which each Restart it before
        /// timing their work for the debug log.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// Write-only through DataAccessor; must be set before Reload, OnShowData or any edit,
        /// since these call it without a null check.
        /// </summary>
        private IEventGridDataAccessor dataAccessor;
        private IEventStateOnMapDataAccessor eventStateOnMapDataAccessor;
        /// <summary>
        /// Model of the node currently shown. It is null when the accessor returned none for the
        /// node or after the caches were cleared.
        /// </summary>
        private EventNodeDataModel eventModel;
        /// <summary>
        /// Stored only to be passed on to the compound event dialog in ShowCompoundEventDlg,
        /// together with filterFactory.
        /// </summary>
        private IList<string> filterTextBoxRecentList;
        private IFilterFactory filterFactory;

        // current filter
        private IFilter currentFilter;

        // current node in the tree
        private EventNode currentNode;

        /// <summary>
        /// True between GridUpdateStarted and GridUpdatePerformed of the copy/paste helper.
        /// OnCellChange then collects device names instead of asking questions and skips its grid
        /// reload.
        /// </summary>
        private bool isBulkUpdating;

        // true if the grid shows the same node again; the scroll position is kept then
        private bool isTheSameNode;

        // context menu on right click
        private GridContext context;
        /// <summary>
        /// Built once in InitContextMenu and returned from BuildGridContextMenu; the item handlers
        /// act on this.context.Row.
        /// </summary>
        private System.Windows.Forms.ContextMenu gridContextMenu;
        private System.Windows.Forms.MenuItem menuItemCopyGridLine;
        private System.Windows.Forms.MenuItem menuItemDeleteGridLine;
        private System.Windows.Forms.MenuItem menuItemRenameGridLine;
        private System.Windows.Forms.MenuItem menuItemEditGridLine;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Only builds the designer controls; captions, column types, menus and helpers are set up
        /// later in Init.
        /// </summary>
        public EventsCtrl()
        {
            this.InitializeComponent();
        }

        internal IEventGridDataAccessor DataAccessor
        {
            set { this.dataAccessor = value; }
        }

        internal IEventStateOnMapDataAccessor EventStateOnMapDataAccessor
        {
            set { this.eventStateOnMapDataAccessor = value; }
        }

        /// <summary>
        /// Wires up the grid and must run once before data is shown. The recent list and filter
        /// factory are kept for the compound event dialog.
        /// </summary>
        internal void Init(IFilterFactory factory, IList<string> recentList)
        {
            this.filterTextBoxRecentList = recentList;
            this.filterFactory = factory;
            GridHelper.Init(this.eventGrid);
            GridHelper.SetAppearance(this.eventGrid, GuiHost.Application.Appearance);

            // columns for dropdown lists
            this.eventDataSource.Band.Columns[ColAlarmSchedule].DataType = typeof(EventScheduleData);
            // The designer declares these columns as object. Here they get the model types,
            // because the drop-down ValueListItems built in InitScheduleDropDown and
            // InitScriptDropDown carry EventScheduleData and EventScriptData objects as their
            // values.
            this.eventDataSource.Band.Columns[ColLogSchedule].DataType = typeof(EventScheduleData);
            this.eventDataSource.Band.Columns[ColScriptSchedule].DataType = typeof(EventScheduleData);
            this.eventDataSource.Band.Columns[ColScriptName].DataType = typeof(EventScriptData);
            this.eventDataSource.Band.Columns[ColEventDataCondition].DataType = typeof(EventDataConditionData);

            // Group and column captions come from localized resources, replacing whatever the
            // designer resources set.
            GridHelper.GetGroup(this.eventGrid, GrpDevice).Header.Caption = Res.Device;
            GridHelper.GetGroup(this.eventGrid, GrpNetwork).Header.Caption = Res.Network;
            GridHelper.GetGroup(this.eventGrid, GrpAlarm).Header.Caption = Res.TriggerAlarm;
            GridHelper.GetGroup(this.eventGrid, GrpLog).Header.Caption = Res.Log;
            GridHelper.GetGroup(this.eventGrid, GrpScript).Header.Caption = Res.Script;
            GridHelper.GetGroup(this.eventGrid, GrpEventOptions).Header.Caption = Res.EventOptions;

            GridHelper.GetCol(this.eventGrid, ColDeviceName).Header.Caption = Res.Name;
            // Rows start sorted ascending by device name.
            GridHelper.GetCol(this.eventGrid, ColDeviceName).SortIndicator = SortIndicator.Ascending;
            GridHelper.GetCol(this.eventGrid, ColNetworkAddress).Header.Caption = Res.Address;
            GridHelper.SetIpComparer(this.eventGrid, ColNetworkAddress);
            GridHelper.GetCol(this.eventGrid, ColAlarmSchedule).Header.Caption = Res.Schedule;
            GridHelper.GetCol(this.eventGrid, ColLogSchedule).Header.Caption = Res.Schedule;
            GridHelper.GetCol(this.eventGrid, ColScriptName).Header.Caption = Res.Script;
            GridHelper.GetCol(this.eventGrid, ColScriptSchedule).Header.Caption = Res.Schedule;
            GridHelper.GetCol(this.eventGrid, ColAdditionalData).Header.Caption = Res.AdditionalData;
            // Left empty here; UpdateEventGrid sets it to the shown node's condition text and
            // hides the column when there is none.
            GridHelper.GetCol(this.eventGrid, ColEventDataCondition).Header.Caption = string.Empty;

            // Copy/paste covers the AdditionalData column through a converter that calls back into
            // this control, and uses the device name as identity column. Its start and finish
            // events toggle the bulk mode described at isBulkUpdating.
            var gridCopyPasteHelper = new GridCopyPasteHelper(this.eventGrid);
            gridCopyPasteHelper.IncludeColumn(ColAdditionalData);
            gridCopyPasteHelper.SetCellDataConverter(
                ColAdditionalData, new AdditionalDataCellDataConverter(this));
            gridCopyPasteHelper.SetIdentityColumn(ColDeviceName);
            gridCopyPasteHelper.GridUpdateStarted += this.OnGridCopyPasteUpdateStarted;
            gridCopyPasteHelper.GridUpdatePerformed += this.OnGridCopyPasteUpdateFinished;

            // Two menu builders are registered, each wrapped by AreaServiceAccessor.Decorate for
            // the Scripts area. The second is this control itself, through BuildGridContextMenu.
            var contextMenuHelper = new GridContextMenuHelper(this.eventGrid);
            contextMenuHelper.AddMenuBuilder(
                AreaServiceAccessor.Decorate(AreasEnum.Scripts, gridCopyPasteHelper));

            // custom context menu builder is used for add/delete grid line
            contextMenuHelper.AddMenuBuilder(
                AreaServiceAccessor.Decorate(AreasEnum.Scripts, this));

            // Creates the menu items that UpdateMenuEntries and BuildGridContextMenu use, so it
            // must run before the first right click.
            this.InitContextMenu();

            // With no rows selected yet this raises EnableStateChanged with all flags false.
            this.EnableToolbarButtons();
        }

        /// <summary>
        /// Clearing the set here means the final warning lists only the devices touched by this
        /// paste.
        /// </summary>
        private void OnGridCopyPasteUpdateStarted(object sender, EventArgs e)
        {
            this.isBulkUpdating = true;
            this.devicesForLogScheduleWarningAfterBulkUpdate.Clear();
        }

        /// <summary>
        /// The flag is reset before the warning and the reload, so the reload and any later edits
        /// behave interactively again.
        /// </summary>
        private void OnGridCopyPasteUpdateFinished(object sender, EventArgs e)
        {
            this.isBulkUpdating = false;
            if (this.devicesForLogScheduleWarningAfterBulkUpdate.Count > 0)
            {
                // One warning for the whole paste. Each name is prefixed with three spaces, and
                // ConcatItems gets a limit of 10, a newline separator and a more-items text for
                // the rest.
                MessageBox.ShowWarningOkOnly(string.Format(
                    Res.AdditionalDataLogScheduleWarningAtEventBulkOperation,
                    this.devicesForLogScheduleWarningAfterBulkUpdate.Select(x => "   " + x).ConcatItems(10, Environment.NewLine, "   " + ListExtensions.MoreItemsResourceString)));
            }

            // Needed because OnCellChange skipped its per-cell reload while isBulkUpdating was
            // true.
            this.OnShowData(this.currentNode);
        }

        /// <summary>
        /// Drops all cached models so the current node is fetched again from the accessor. The
        /// toolbar is refreshed first, because with no current node nothing else refreshes it.
        /// </summary>
        private void OnShowData()
        {
            this.dataModel.Clear();
            this.eventModel = null;
            this.EnableToolbarButtons();
            if (this.currentNode != null)
            {
                this.OnShowData(this.currentNode);
            }
        }
        #endregion

        #region PropertyChanged Event

        internal event EventHandler DataChanged;

        /// <summary>
        /// Copying the delegate to a local first means a handler removed between the null test and
        /// the call cannot cause a null call.
        /// </summary>
        internal void RaiseDataChangedEvent(EventArgs e)
        {
            var handler = this.DataChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised only after the compound event dialog closes with OK, since that dialog can change
        /// the event tree.
        /// </summary>
        internal event EventHandler EventTreeDataChanged;
        internal void RaiseEventTreeDataChangedEvent(EventArgs e)
        {
            var handler = this.EventTreeDataChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal event EventHandler<EnableStateArgs> EnableStateChanged;

        /// <summary>
        /// With no data all four flags are false. Otherwise the flags are: something selected;
        /// compound and renamable taken from the first item only; deletable only if every item is
        /// deletable. Example: selecting one deletable row and one non-deletable row gives true,
        /// first row's compound flag, false, first row's rename flag.
        /// </summary>
        internal void RaiseEnableStateChangedEvent(List<EventGridData> eventsData)
        {
            var handler = this.EnableStateChanged;
            if (handler != null)
            {
                if (eventsData == null || eventsData.Count == 0)
                {
                    handler(
                        this, new EnableStateArgs(false, false, false, false));
                }
                else
                {
                    var firstItem = eventsData.FirstOrDefault();
                    handler(
                        this,
                        new EnableStateArgs(
                            true,
                            firstItem.IsCompoundEvent,
                            eventsData.All(r => r.IsDeleteAble),
                            firstItem.IsRenameAble));
                }
            }
        }

        #endregion

        #region UI Event Handlers

        /// <summary>
        /// The model is loaded before currentNode is overwritten, so isTheSameNode compares the new
        /// node with the one shown before. UpdateEventGrid uses that flag to keep the scroll
        /// position when the same node is shown again.
        /// </summary>
        internal void OnShowData(EventNode node)
        {
            this.stopwatch.Restart();
            this.LoadEventModel(node);
            this.isTheSameNode = this.currentNode == node;
            this.currentNode = node;
            if (this.eventModel != null)
            {
                this.UpdateEventGrid();
            }
            else
            {
                // No model for the node: the grid is emptied instead of reconciled.
                this.eventDataSource.Rows.Clear();
            }
            this.EnableToolbarButtons();
            // Raises the enable state again from the grid's selected rows, independent of any
            // click.
            this.OnRowSelectionEnableToolbar(null, true);
            // Map display settings are loaded last; they depend only on the node, not on the grid
            // rows.
            this.LoadEventStateOnMapModel(node);
            this.stopwatch.Stop();
            Logger.DebugFormat("Duration of ShowData {0} msec", this.stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// The cache key is event type plus condition. The condition is StateCondition for a
        /// StateValueNode and empty for any other node. On a cache miss the model comes from the
        /// accessor and is stored; on a hit the cached model, with its unsaved edits, is reused.
        /// </summary>
        private void LoadEventModel(EventNode node)
        {
            var stateNode = node as StateValueNode;
            string eventDataCondition = stateNode != null ? stateNode.StateCondition : string.Empty;
            if (!this.dataModel.IsEventModelAvailable(node.EventTypeDO, eventDataCondition))
            {
                this.eventModel = this.dataAccessor.GetEventGridModel(node.EventTypeDO, node.DisplayName, eventDataCondition);
                this.dataModel.SetEventModel(this.eventModel);
            }
            else
            {
                this.eventModel = this.dataModel.GetEventModel(node.EventTypeDO, eventDataCondition);
            }

            // The accessor may return no model. The filter step is then skipped, and
            // OnShowData empties the grid instead of calling UpdateEventGrid.
            if (this.eventModel == null)
            {
                return;
            }

            // The filter is applied on every load, so a cached model always follows the filter
            // that is current now.
            if (this.currentFilter != null)
            {
                this.eventModel.SetFilter(this.currentFilter);
            }
            else
            {
                this.eventModel.ClearFilter();
            }
        }

        /// <summary>
        /// Nothing is done while the control is hidden or no node has been shown.
        /// </summary>
        internal void ReloadEventStateOnMapModel()
        {
            if (!this.Visible || this.currentNode == null)
            {
                return;
            }

            this.LoadEventStateOnMapModel(this.currentNode);
        }

        /// <summary>
        /// Only state nodes with a non-empty condition can show the map group. A plain EventNode
        /// gets an empty condition and the group is hidden at once.
        /// </summary>
        private void LoadEventStateOnMapModel(EventNode node)
        {
            var stateNode = node as StateValueNode;
            var eventDataCondition = stateNode != null ? stateNode.StateCondition : string.Empty;
            if (string.IsNullOrEmpty(eventDataCondition))
            {
                this.UpdateVisibilityOfEventStateOnMapControls(false);
                return;
            }

            // Even with a condition, the group appears only if the accessor reports a map state
            // for this event type and condition.
            var isStateDefined =
                this.eventStateOnMapDataAccessor.IsEventStateOnMapAvailable(
                    node.EventTypeDO, eventDataCondition);
            if (isStateDefined)
            {
                this.UpdateVisibilityOfEventStateOnMapControls(true);
                // The model is kept in priorityOnMapNumericUpDown.Tag. Every map handler below
                // reads it from there and changes it in place.
                var eventModel =
                    this.eventStateOnMapDataAccessor.RetrieveEventStateOnMapDataModel(
                        node.EventTypeDO, node.DisplayName, eventDataCondition);

                //This way we're just sending the same copy around and changes get applied when ok is pressed.
                this.priorityOnMapNumericUpDown.Tag = eventModel;
                // Copies the model's values into the controls with their change handlers detached.
                this.UpdateEventStateOnMapControls(eventModel);
            }
            else
            {
                this.UpdateVisibilityOfEventStateOnMapControls(false);
            }
        }

        /// <summary>
        /// Updates view and adds DataRows to the DataSource(Binding)
        /// </summary>
        private void UpdateEventGrid()
        {
            // Items for the grid; the schedule checks further down use GetUnfilteredEventItems
            // instead.
            List<EventGridData> data = this.eventModel.GetEventItems();

            // Drawing is suspended for the whole rebuild and resumed at the end.
            ControlHelper.SuspendDrawing(this.eventGrid);
            // A different node starts at the top; the same node returns to its previous scroll
            // position.
            var scrollPosition = 0;
            if (this.isTheSameNode)
            {
                scrollPosition = this.eventGrid.ActiveRowScrollRegion.ScrollPosition;
            }

            // Column groups follow the node's capabilities; for example, a node without scripts
            // hides the whole Script group.
            GridHelper.GetGroup(this.eventGrid, GrpNetwork).Hidden = !this.eventModel.EventNodeData.HasNetworkAddress;
            GridHelper.GetGroup(this.eventGrid, GrpAlarm).Hidden = !this.eventModel.EventNodeData.IsConfigurableAlarm;
            GridHelper.GetGroup(this.eventGrid, GrpScript).Hidden = !this.eventModel.EventNodeData.HasScript;
            GridHelper.GetGroup(this.eventGrid, GrpEventOptions).Hidden = !this.eventModel.EventNodeData.HasAdditionalData;
            // Hidden when the condition is null, empty or only whitespace; otherwise its caption
            // is the condition text.
            GridHelper.GetCol(this.eventGrid, ColEventDataCondition).Hidden = string.IsNullOrWhiteSpace(this.eventModel.EventNodeData.EventDataCondition);
            GridHelper.GetCol(this.eventGrid, ColEventDataCondition).Header.Caption = this.eventModel.EventNodeData.EventDataCondition;

            // Which schedule list the columns use depends on the node type.
            this.UpdateScheduleDropDownLists();
            this.UpdateScriptDropDownLists();

            // Rows are reconciled, not rebuilt. Existing rows are keyed by their tagged
            // EventGridData: matched rows are reused and updated, missing items get new rows, and
            // rows left in the dictionary are removed. Example: rows for A, B, C and items A, C, D
            // leave A and C in place, add D and remove B.
            this.eventDataSource.SuspendBindingNotifications();
            var removeRows =
                this.eventDataSource.Rows.Cast<UltraDataRow>().ToDictionary(
                    row => (EventGridData)row.Tag);
            foreach (var gridData in data)
            {
                UltraDataRow dataRow;
                if (removeRows.TryGetValue(gridData, out dataRow))
                {
                    removeRows.Remove(gridData);
                }
                else
                {
                    dataRow = this.eventDataSource.Rows.Add(false);
                }

                UpdateRow(dataRow, gridData);
            }

            foreach (var row in removeRows.Values)
            {
                this.eventDataSource.Rows.Remove(row);
            }

            // Binding notifications resume only after all adds, updates and removes are done, so
            // the grid sees one batch.
            this.eventDataSource.ResumeBindingNotifications();

            // Sort and filter are applied and the grid is rebound before the saved scroll position
            // is restored.
            this.eventGrid.Rows.EnsureSortedAndFiltered();
            this.eventGrid.DataBind();
            this.eventGrid.ActiveRowScrollRegion.ScrollPosition = scrollPosition;
            ControlHelper.ResumeDrawing(this.eventGrid);
        }

        /// <summary>
        /// The Tag keeps the model object so the handlers can map a grid row back to it. The
        /// AdditionalData cell gets an image when additional data is set and null otherwise.
        /// </summary>
        private static UltraDataRow UpdateRow(UltraDataRow dataRow, EventGridData eventGridData)
        {
            dataRow.Tag = eventGridData;

            dataRow[ColEventDataCondition] = eventGridData.EventDataCondition;
            dataRow[ColDeviceName] = eventGridData.DisplayName;
            dataRow[ColNetworkAddress] = eventGridData.NetworkAddress;
            dataRow[ColAlarmSchedule] = eventGridData.AlarmSchedule;
            dataRow[ColLogSchedule] = eventGridData.LogSchedule;
            dataRow[ColScriptSchedule] = eventGridData.ScriptSchedule;
            dataRow[ColScriptName] = eventGridData.Script;
            dataRow[ColAdditionalData] =
                GetAdditionalDataImage(eventGridData.AdditionalData);
            return dataRow;
        }

        /// <summary>
        /// When the node is not a scheduler event type, all schedules are offered. Otherwise only
        /// the reduced scheduleList, which holds the AlwaysFirst and NeverSecond entries, is
        /// offered. All three schedule columns always share the same list.
        /// </summary>
        private void UpdateScheduleDropDownLists()
        {
            if (!this.eventModel.EventNodeData.IsSchedulerEventType)
            {
                GridHelper.GetCol(this.eventGrid, ColAlarmSchedule).ValueList = this.allSchedulesList;
                GridHelper.GetCol(this.eventGrid, ColLogSchedule).ValueList = this.allSchedulesList;
                GridHelper.GetCol(this.eventGrid, ColScriptSchedule).ValueList = this.allSchedulesList;
            }
            else // all others
            {
                GridHelper.GetCol(this.eventGrid, ColAlarmSchedule).ValueList = this.scheduleList;
                GridHelper.GetCol(this.eventGrid, ColLogSchedule).ValueList = this.scheduleList;
                GridHelper.GetCol(this.eventGrid, ColScriptSchedule).ValueList = this.scheduleList;
            }
        }

        /// <summary>
        /// set drop down list for the script column
        /// </summary>
        private void UpdateScriptDropDownLists()
        {
            GridHelper.GetCol(this.eventGrid, ColScriptName).ValueList = this.scriptList;
        }

        /// <summary>
        /// Returns early while dataModel reports schedules as cached, so the lists are rebuilt only
        /// after ClearGlobalLists. Schedules are sorted with EventScheduleData.CompareForSort. Each
        /// one becomes an item in allSchedulesList, and AlwaysFirst and NeverSecond schedules also
        /// get a second, separately styled item in scheduleList. Example: Always, Never and one
        /// custom schedule give three items and two items.
        /// </summary>
        private void InitScheduleDropDown()
        {
            if (this.dataModel.IsScheduleDataAvailable())
            {
                return;
            }

            this.allSchedulesList.ValueListItems.Clear();
            this.scheduleList.ValueListItems.Clear();

            this.dataModel.SetSchedules(this.dataAccessor.GetSchedules());
            var schedules = this.dataModel.GetSchedules();
            schedules.Sort(EventScheduleData.CompareForSort);

            foreach (var schedule in schedules)
            {
                var newItem = new ValueListItem(schedule);
                newItem.Appearance.Image = schedule.Image;

                if (schedule.Order == EventScheduleOrderEnum.AlwaysFirst)
                {
                    // A new ValueListItem is built for scheduleList, so the two lists never share
                    // an item object; both copies get the image and styling.
                    var newItemCopy = new ValueListItem(schedule);
                    newItemCopy.Appearance.Image = schedule.Image;
                    this.ConfigureAlwaysItem(newItemCopy);
                    this.scheduleList.ValueListItems.Add(newItemCopy);

                    this.ConfigureAlwaysItem(newItem);
                }
                else if (schedule.Order == EventScheduleOrderEnum.NeverSecond)
                {
                    var newItemCopy = new ValueListItem(schedule);
                    newItemCopy.Appearance.Image = schedule.Image;
                    this.ConfigureNeverItem(newItemCopy);
                    this.scheduleList.ValueListItems.Add(newItemCopy);

                    this.ConfigureNeverItem(newItem);
                }

                this.allSchedulesList.ValueListItems.Add(newItem);
            }
       }

        /// <summary>
        /// Same caching rule as the schedules: returns while scripts are cached, otherwise clears,
        /// loads, sorts with EventScriptData.CompareForSort and adds one unstyled item per script.
        /// </summary>
        private void InitScriptDropDown()
        {
            if (this.dataModel.IsScriptDataAvailable())
            {
                return;
            }

            this.scriptList.ValueListItems.Clear();
            this.dataModel.SetScripts(this.dataAccessor.GetScripts());
            var scripts = this.dataModel.GetScripts();
            scripts.Sort(EventScriptData.CompareForSort);

            foreach (var script in scripts)
            {
                var newItem = new ValueListItem(script);
                this.scriptList.ValueListItems.Add(newItem);
            }
        }

        /// <summary>
        /// Never items get a fixed semi-transparent color fading diagonally to transparent. Always
        /// items below use the same gradient with a different fixed color.
        /// </summary>
        private void ConfigureNeverItem(ValueListItem item)
        {
            item.Appearance.BackColor = Color.FromArgb(170, 203, 158, 142);
            item.Appearance.BackColor2 = Color.Transparent;
            item.Appearance.BackGradientStyle = GradientStyle.ForwardDiagonal;
        }

        private void ConfigureAlwaysItem(ValueListItem item)
        {
            item.Appearance.BackColor = Color.FromArgb(170, 146, 160, 185);
            item.Appearance.BackColor2 = Color.Transparent;
            item.Appearance.BackGradientStyle = GradientStyle.ForwardDiagonal;
        }

        /// <summary>
        /// Device name edits are possible only after EnableDeviceNameCellEdit, and activation is
        /// reset to NoEdit at once. Names are validated only for compound events; a blank or
        /// existing trimmed name shows an error and writes the old DisplayName back into the row. A
        /// real change is stored, pushed into dataModel by device id, and followed by DataChanged
        /// and a grid rebuild. For a non-compound row the edit has no effect on the model. Edits in
        /// any other column go to OnCellChange.
        /// </summary>
        private void OnAfterCellUpdate(object sender, CellEventArgs e)
        {
            var currentRow = (UltraDataRow)e.Cell.Row.ListObject;
            var eventGridData = (EventGridData)currentRow.Tag;
            if (e.Cell.Column.Key.Equals(ColDeviceName))
            {
                // Reset CellActivation.
                GridHelper.GetCol(this.eventGrid, ColDeviceName).CellActivation = Activation.NoEdit;

                if (eventGridData.IsCompoundEvent)
                {
                    // Check for valid device name.
                    if (e.Cell.Text.Trim().Length < 1)
                    {
                        MessageBox.ShowError(Res.NoBlankNamesAllowed);
                        var row = e.Cell.Row.ListObject as UltraDataRow;
                        if (row == null)
                        {
                            return;
                        }

                        row[ColDeviceName] = eventGridData.DisplayName;
                        return;
                    }

                    // The trimmed text is checked against the compound event names known to the
                    // event model.
                    if (this.eventModel.ExistsCompoundEventName(e.Cell.Text.Trim()))
                    {
                        MessageBox.ShowError(Res.DuplicateName);

                        var row = e.Cell.Row.ListObject as UltraDataRow;
                        if (row == null)
                        {
                            return;
                        }

                        row[ColDeviceName] = eventGridData.DisplayName;
                        return;
                    }

                    // If text has actually changed...
                    if (eventGridData.DeviceName != e.Cell.Text.Trim())
                    {
                        // Update tree and DO, where necessary.
                        eventGridData.DeviceNameChanged = true;
                        eventGridData.DeviceName = e.Cell.Text.Trim();
                        this.dataModel.UpdateDeviceName(eventGridData.DeviceId, eventGridData.DeviceName);

                        this.RaiseDataChangedEvent(new EventArgs());

                        // As the compound event name may have changed, we need
                        // to update the grid tree node.
                        this.UpdateEventGrid();
                    }
                }
            }
            else
            {
                this.OnCellChange(sender, e);
            }
        }

        /// <summary>
        /// Also wired directly to the grid's CellChange, so one schedule edit can reach this method
        /// twice. Each branch reads the typed cell value and ignores null.
        /// </summary>
        private void OnCellChange(object sender, CellEventArgs e)
        {
            var currentRow = (UltraDataRow)e.Cell.Row.ListObject;
            var eventGridData = (EventGridData)currentRow.Tag;
            if (e.Cell.Column.Key.Equals(ColAlarmSchedule))
            {
                var schedule = e.Cell.GetCellValue<EventScheduleData>();
                if (schedule != null)
                {
                    // Warns when all of these hold: the node has additional data, the new alarm
                    // schedule is not Never, it differs from the stored one, no row of this device
                    // and condition logs with Always, some such row has alarm recording cameras,
                    // and the new schedule differs from this row's log schedule. On the second
                    // call for the same edit the schedule is already stored, so the warning does
                    // not repeat.
                    if (this.eventModel.EventNodeData.HasAdditionalData // this device has addtional data
                        && schedule.Order != EventScheduleOrderEnum.NeverSecond // alarm with never schedule will never log the additional data, so no warning needed
                        && !eventGridData.AlarmSchedule.Equals(schedule) // an actual change in the combo box selection
                        && !this.CheckLogScheduleIsAlways(eventGridData, false) // log schedule is not Always
                        && this.CheckEventHasAlarmRecordingCameras(eventGridData, false) // there are alarm recording cameras
                        && !eventGridData.LogSchedule.Equals(schedule)) // new alarm schedule deviates from recording schedule
                    {
                        // During copy/paste the device is only remembered for the single warning
                        // shown when the paste ends.
                        if (this.isBulkUpdating)
                        {
                            this.devicesForLogScheduleWarningAfterBulkUpdate.Add(eventGridData.DeviceName);
                        }
                        else
                        {
                            MessageBox.ShowWarningOkOnly(Res.AdditionalDataLogScheduleWarningAtAlarmScheduleChange);
                        }
                    }

                    // The alarm schedule is stored whether or not a warning appeared.
                    eventGridData.AlarmSchedule = schedule;
                    eventGridData.MarkDirty();
                    this.RaiseDataChangedEvent(new EventArgs());
                }
            }
            else if (e.Cell.Column.Key.Equals(ColLogSchedule))
            {
                // Three paths. The value is stored directly when there is no additional data, the
                // new schedule is Always, or another row of this device and condition already logs
                // with Always. Otherwise it depends on whether the additional data model has
                // cameras selected.
                var schedule = e.Cell.GetCellValue<EventScheduleData>();
                if (schedule != null)
                {
                    var updateGridData = false;

                    if (this.eventModel.EventNodeData.HasAdditionalData // this device has addtional data
                        && schedule.Order != EventScheduleOrderEnum.AlwaysFirst // always schedule is fine
                        && !this.CheckLogScheduleIsAlways(eventGridData, true)) // not other event with always schedule exist
                    {
                        var additionalDataModel = this.GetAdditionalDataModel(eventGridData);
                        // With cameras selected, a paste keeps the value and remembers the device.
                        // Interactively the user is asked whether to remove recording cameras: Yes
                        // clears the recording flags, updates the flag on all sibling rows and
                        // keeps the value, while No keeps the old schedule, which the reload below
                        // shows again.
                        if (additionalDataModel.HasCamerasSelected())
                        {
                            if (this.isBulkUpdating)
                            {
                                this.devicesForLogScheduleWarningAfterBulkUpdate.Add(eventGridData.DeviceName);
                                updateGridData = true;
                            }
                            else if (MessageBox.ShowQuestionYesNo(
                                Res.AskToRemoveAdditionalDataCameras)
                                     == DialogResult.Yes)
                            {
                                RemoveAdditionalDataRecording(additionalDataModel);
                                this.MarkAllRows(
                                    eventGridData.DeviceId,
                                    eventGridData.StateConditionId,
                                    additionalDataModel.HasCamerasSelected());
                                updateGridData = true;
                            }
                        }
                        else
                        {
                            // Without selected cameras the value is always kept. If alarm
                            // recording cameras exist, the alarm schedule differs and is not
                            // Never, the user is asked, and Yes replaces the chosen schedule with
                            // the cached Always schedule and writes it into the cell.
                            if (this.CheckEventHasAlarmRecordingCameras(eventGridData, false) // there are alarm recording cameras
                                && !eventGridData.AlarmSchedule.Equals(schedule) // new recording schedule deviates from alarm schedule
                                && eventGridData.AlarmSchedule.Order != EventScheduleOrderEnum.NeverSecond) // alarm with never schedule will never log the additional data, so no warning needed
                            {
                                if (this.isBulkUpdating)
                                {
                                    this.devicesForLogScheduleWarningAfterBulkUpdate.Add(eventGridData.DeviceName);
                                }
                                else if (MessageBox.ShowQuestionYesNo(Res.AdditionalDataLogScheduleWarningAtEvent) == DialogResult.Yes)
                                {
                                    // First throws if the cached schedules contain no AlwaysFirst
                                    // entry.
                                    schedule = this.dataModel.GetSchedules().First(s => s.Order == EventScheduleOrderEnum.AlwaysFirst);
                                    e.Cell.Value = schedule;
                                }
                            }

                            updateGridData = true;
                        }
                    }
                    else
                    {
                        updateGridData = true;
                    }

                    if (updateGridData)
                    {
                        eventGridData.LogSchedule = schedule;
                        eventGridData.MarkDirty();

                        this.RaiseDataChangedEvent(new EventArgs());
                    }

                    // The interactive reload refreshes the cell and the additional data images; in
                    // bulk mode the paste-finished handler reloads once instead.
                    if (!this.isBulkUpdating)
                    {
                        this.OnShowData(this.currentNode);
                    }
                }
            }
            else if (e.Cell.Column.Key.Equals(ColScriptSchedule))
            {
                // Script schedule and script have no cross-row checks and are stored directly.
                var schedule = e.Cell.GetCellValue<EventScheduleData>();
                if (schedule != null)
                {
                    eventGridData.ScriptSchedule = schedule;
                    eventGridData.MarkDirty();
                    this.RaiseDataChangedEvent(new EventArgs());
                }
            }
            else if (e.Cell.Column.Key.Equals(ColScriptName))
            {
                var script = e.Cell.GetCellValue<EventScriptData>();
                if (script != null)
                {
                    eventGridData.Script = script;
                    eventGridData.MarkDirty();
                    this.RaiseDataChangedEvent(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Ends device name editing for the active cell's row when that cell lies in the band's
        /// first column.
        /// </summary>
        private void OnAfterExitEditMode(object sender, EventArgs e)
        {
            if (this.eventGrid.ActiveCell == null)
            {
                return;
            }

            // If this was the first column (DeviceName)...
            if (this.eventGrid.DisplayLayout.Bands[0].Columns[0] == this.eventGrid.ActiveCell.Column)
            {
                this.EnableDeviceNameCellEdit(this.eventGrid.ActiveCell.Row, false);
            }
        }

        private void OnAfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            this.EnableToolbarButtons();
        }

        /// <summary>
        /// Method to enable/disable Toolbar Buttons according to current grid status.
        /// </summary>
        private void EnableToolbarButtons()
        {
            // GetSelectedRows is called only when rows are selected; otherwise null leads to all
            // enable flags being false.
            var selectedRows = this.eventGrid.Selected.Rows.Count > 0 ? this.eventGrid.GetSelectedRows() : null;
            var eventGridData = this.GetEventGridData(selectedRows);
            this.RaiseEnableStateChangedEvent(eventGridData);
        }

        /// <summary>
        /// Any open cell edit is committed first, so its value passes through the cell handlers
        /// before the grid model and the map models are saved.
        /// </summary>
        internal void BeforeAccept()
        {
            this.stopwatch.Restart();
            this.OnEndEditMode();
            this.dataAccessor.SaveEventGridModel(this.dataModel);
            this.eventStateOnMapDataAccessor.SaveEventStateOnMapDataModels();
            this.stopwatch.Stop();
            Logger.DebugFormat("Duration of BeforeAccept {0} msec", this.stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Prepares data object model of the control for later select.
        /// </summary>
        internal void AfterAccept(bool currentViewStaysVisible)
        {
            this.stopwatch.Restart();
            this.dataModel.Clear();
            this.eventModel = null;
            this.eventStateOnMapDataAccessor.ClearEventStateOnMapDataModels();
            if (currentViewStaysVisible)
            {
                this.OnShowData();
            }

            // otherwise, leaving this area
            this.stopwatch.Stop();
            Logger.DebugFormat("Duration of AfterAccept {0} msec", this.stopwatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Reload
        /// </summary>
        internal void Cancel()
        {
            this.stopwatch.Restart();
            this.Reload();
            this.stopwatch.Stop();
            Logger.DebugFormat("Duration of Cancel {0} msec", this.stopwatch.ElapsedMilliseconds);
        }

        internal void OnActivate()
        {
            this.Reload();
        }

        /// <summary>
        /// Reload
        /// </summary>
        private void Reload()
        {
            this.dataAccessor.ClearEventData();
            this.dataModel.ClearGlobalLists();
            this.eventStateOnMapDataAccessor.ClearEventStateOnMapDataModels();
            this.InitScheduleDropDown();
            this.InitScriptDropDown();
            this.OnShowData();
        }

        /// <summary>
        /// A FilterChangedEventArgs without a filter clears the current one. LoadEventModel applies
        /// it when the current node is reloaded.
        /// </summary>
        internal void OnFilterChanged(FilterChangedEventArgs e)
        {
            IFilter filter;
            if (e.TryGetFilter(out filter))
            {
                this.currentFilter = filter;
            }
            else
            {
                this.currentFilter = null;
            }

            // reload of the data object model
            if (this.currentNode != null)
            {
                this.OnShowData(this.currentNode);
            }
        }

        /// <summary>
        /// After scripts are synchronized, both global lists are cleared, so schedules are also
        /// rebuilt along with the scripts.
        /// </summary>
        internal void OnSyncScriptlets()
        {
            this.dataAccessor.ClearScripts();
            this.dataModel.ClearGlobalLists();

            // reload of the data object model
            this.InitScheduleDropDown();
            this.InitScriptDropDown();
            if (this.currentNode != null)
            {
                this.OnShowData(this.currentNode);
            }
        }

        /// <summary>
        /// A null object, or an accessor result with no rows, changes nothing. Otherwise the new
        /// rows go into dataModel and the current node is reloaded to show them.
        /// </summary>
        internal void OnAddCompoundEvent(
            CompoundDeviceDataObject newCompoundEventDeviceDo)
        {
            if (newCompoundEventDeviceDo == null)
            {
                return;
            }

            var newEventGridData = this.dataAccessor.AddNewCompoundDevice(
                                                        newCompoundEventDeviceDo);
            if (newEventGridData.Count == 0)
            {
                return;
            }

            this.dataModel.AddCompoundEvents(newEventGridData);

            // reload of the data object model
            if (this.currentNode != null)
            {
                this.OnShowData(this.currentNode);
            }
        }

        internal void OnEndEditMode()
        {
            GridHelper.EndEditing(this.eventGrid);
        }

        #endregion

        #region IGridContextMenuBuilder implementation and helpers

        /// <summary>
        /// The menu starts with a separator, then copy, delete, rename and edit. Each item works on
        /// the row stored in this.context.
        /// </summary>
        private void InitContextMenu()
        {
            this.gridContextMenu = new System.Windows.Forms.ContextMenu();
            this.gridContextMenu.MenuItems.Add("-");
            this.menuItemCopyGridLine = new System.Windows.Forms.MenuItem(
                Res.GetString("MENU_ITEM_COPY_GRIDLINE"), this.MenuAddGridLine);
            this.gridContextMenu.MenuItems.Add(this.menuItemCopyGridLine);
            this.menuItemDeleteGridLine = new System.Windows.Forms.MenuItem(
                Res.GetString("MENU_ITEM_DELETE_GRIDLINE"),
                this.MenuDeleteGridLine);
            this.gridContextMenu.MenuItems.Add(this.menuItemDeleteGridLine);
            this.menuItemRenameGridLine = new System.Windows.Forms.MenuItem(
                Res.GetString("MENU_ITEM_RENAME_GRIDLINE"),
                this.MenuRenameGridLine);
            this.gridContextMenu.MenuItems.Add(this.menuItemRenameGridLine);
            this.menuItemEditGridLine = new System.Windows.Forms.MenuItem(
                Res.GetString("MENU_ITEM_EDIT_GRIDLINE"),
                this.MenuEditGridLine);
            this.gridContextMenu.MenuItems.Add(this.menuItemEditGridLine);
        }

        /// <summary>
        /// Example: a plain device row that is deletable but not renamable gets copy and delete
        /// enabled, rename and edit disabled. Without a row under the cursor all four are disabled.
        /// </summary>
        private void UpdateMenuEntries()
        {
            if (this.context == null)
            {
                return;
            }

            var eventGridData = this.GetEventGridData(this.context.Row);

            this.menuItemCopyGridLine.Enabled = eventGridData != null;
            this.menuItemDeleteGridLine.Enabled = eventGridData != null && eventGridData.IsDeleteAble;
            this.menuItemEditGridLine.Enabled = eventGridData != null && eventGridData.IsCompoundEvent;
            this.menuItemRenameGridLine.Enabled = eventGridData != null && eventGridData.IsRenameAble;
        }

        #region IGridContextMenuBuilder Members

        /// <summary>
        /// The context is stored for the item handlers. A right click off any row returns an empty
        /// menu, so none of these items can act on a null row.
        /// </summary>
        public ContextMenu BuildGridContextMenu(GridContext gridContext)
        {
            this.context = gridContext;
            this.UpdateMenuEntries();
            if (this.context.Row == null)
            {
                // no menu on empty row allowed
                return new ContextMenu();
            }

            return this.gridContextMenu;
        }

        #endregion

        /// <summary>
        /// Adds a copy of the grid line of the context row.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void MenuAddGridLine(object sender, EventArgs e)
        {
            this.AddGridLine(this.context.Row);
        }

        /// <summary>
        /// Toolbar variant of copy; works on the selected row instead of the context row.
        /// </summary>
        internal void ToolAddGridLine(object sender, EventArgs e)
        {
            this.AddGridLine(this.eventGrid.GetSelectedRow());
        }

        /// <summary>
        /// The clone gets the next free clone index for its source item and is added to the event
        /// model. It is inserted as a single row without a full rebuild and moved directly below
        /// its source: a source at grid index 4 puts the clone at index 5, where it also becomes
        /// the active row.
        /// </summary>
        private void AddGridLine(UltraGridRow selectedRow)
        {
            var eventGridData = this.GetEventGridData(selectedRow);
            if (eventGridData == null)
            {
                return;
            }

            var newGridData = eventGridData.CreateEventItemClone(
                this.eventModel.NextFreeCloneIndex(eventGridData));
            this.eventModel.AddClone(newGridData);

            var newRow = UpdateRow(this.eventDataSource.Rows.Add(false), newGridData);
            var newGridRow = this.eventGrid.Rows.GetRowWithListIndex(newRow.Index);
            this.eventGrid.Rows.Move(newGridRow, selectedRow.Index + 1, false);
            this.eventGrid.ActiveRow = newGridRow;
            this.RaiseDataChangedEvent(new EventArgs());
        }

        /// <summary>
        /// Deletes the context row, then rebuilds the grid and refreshes the toolbar.
        /// </summary>
        private void MenuDeleteGridLine(object sender, EventArgs e)
        {
            this.DeleteGridLine(this.context.Row);
            this.UpdateEventGrid();
            this.EnableToolbarButtons();
        }

        internal void ToolDeleteGridLine(object sender, EventArgs e)
        {
            this.DeleteGridLines(this.eventGrid.GetSelectedRows());
        }

        /// <summary>
        /// Each row is deleted on its own, and the grid is rebuilt once after all of them.
        /// </summary>
        private void DeleteGridLines(List<UltraGridRow> rows)
        {
            if (rows == null || rows.Count == 0)
            {
                return;
            }

            foreach (var row in rows)
            {
                this.DeleteGridLine(row);
            }

            this.UpdateEventGrid();
            this.EnableToolbarButtons();
        }

        /// <summary>
        /// A clone is removed from the event model, while a non-clone removes its whole device
        /// through dataModel.DeleteDevice. A clone is checked first: when the node has additional
        /// data, no other row of this device and condition logs with Always but this one does, and
        /// cameras are selected or another row has alarm recording cameras, the user must confirm.
        /// No leaves the row untouched and raises no DataChanged.
        /// </summary>
        private void DeleteGridLine(UltraGridRow row)
        {
            if (row == null)
            {
                return;
            }

            var eventGridData = ((UltraDataRow)row.ListObject).Tag as EventGridData;
            if (eventGridData == null)
            {
                return;
            }

            if (eventGridData.IsClone)
            {
                if (this.eventModel.EventNodeData.HasAdditionalData
                    && !this.CheckLogScheduleIsAlways(eventGridData, true)
                    && this.CheckLogScheduleIsAlways(eventGridData, false))
                {
                    var additionalDataModel = this.GetAdditionalDataModel(eventGridData);
                    if (additionalDataModel.HasCamerasSelected()
                        || this.CheckEventHasAlarmRecordingCameras(eventGridData, true))
                    {
                        if (MessageBox.ShowQuestionYesNo(Res.AdditionalDataLogScheduleWarningAtEventCloneRemove) == DialogResult.No)
                        {
                            return;
                        }
                    }
                }

                this.eventModel.DeleteEventItem(eventGridData);
            }
            else
            {
                this.dataModel.DeleteDevice(eventGridData.DeviceId);
            }

            this.RaiseDataChangedEvent(new EventArgs());
        }

        private void MenuRenameGridLine(object sender, EventArgs e)
        {
            this.EnableDeviceNameCellEdit(this.context.Row, true);
        }

        internal void ToolRenameGridLine(object sender, EventArgs e)
        {
            this.EnableDeviceNameCellEdit(this.eventGrid.GetSelectedRow(), true);
        }

        /// <summary>
        /// Deselects the row, sets column and cell activation, activates the device name cell and
        /// enters or leaves edit mode. Edit rights are withdrawn again in OnAfterCellUpdate and
        /// OnAfterExitEditMode.
        /// </summary>
        private void EnableDeviceNameCellEdit(UltraGridRow row, bool enable)
        {
            if (row == null)
            {
                return;
            }

            row.Selected = false;
            row.Band.Columns[ColDeviceName].CellActivation = enable ? Activation.AllowEdit : Activation.NoEdit;
            row.Cells[ColDeviceName].Activation = enable ? Activation.AllowEdit : Activation.NoEdit;
            row.Cells[ColDeviceName].Activated = true;
            this.eventGrid.PerformAction(enable ? UltraGridAction.EnterEditMode : UltraGridAction.ExitEditMode);
        }

        private void MenuEditGridLine(object sender, EventArgs e)
        {
            this.EditCompoundDevice(this.context.Row);
        }

        /// <summary>
        /// Toolbar variant of edit, using the selected row.
        /// </summary>
        internal void ToolEditGridLine(object sender, EventArgs e)
        {
            var row = this.eventGrid.GetSelectedRow();
            this.EditCompoundDevice(row);
        }

        /// <summary>
        /// Only compound event rows are edited; other rows return at once. After OK the tree and
        /// data are flagged as changed and the grid is rebuilt, since the compound definition or
        /// name may have changed.
        /// </summary>
        private void EditCompoundDevice(UltraGridRow row)
        {
            var eventGridData = ((UltraDataRow)row.ListObject).Tag as EventGridData;
            if (eventGridData == null || !eventGridData.IsCompoundEvent)
            {
                return;
            }

            // End edit mode for this row. Changes made will be lost.
            this.OnEndEditMode();

            // Show the compound event dialog and set ObjectRepository.
            if (this.ShowCompoundEventDlg(eventGridData) == DialogResult.OK)
            {
                this.RaiseEventTreeDataChangedEvent(new EventArgs());
                this.RaiseDataChangedEvent(new EventArgs());

                // as the definition in a compound event may change, reload
                // the grid info
                this.UpdateEventGrid();
            }
        }

        #endregion

        #region General Helper Methods

        // pops up a modal dialog for the compound event
        private DialogResult ShowCompoundEventDlg(EventGridData item)
        {
            CompoundEventDataObject compoundEventDO;
            CompoundDeviceDataObject compoundDeviceDO;
            this.dataAccessor.GetCompoundDevices(item, out compoundEventDO, out compoundDeviceDO);
            if (item.DeviceNameChanged)
            {
                compoundDeviceDO.DisplayName = item.DeviceName;
                compoundDeviceDO.CompoundEventDataObject.DisplayName = item.DeviceName;
            }

            using (
                var createCompoundEventDlg = new CompoundEvents.CreateCompoundEventDlg(
                    compoundEventDO,
                    compoundDeviceDO,
                    this.filterFactory,
                    this.filterTextBoxRecentList))
            {
                var cancelResult = createCompoundEventDlg.ShowDialog(this);
                // When the dialog reports a new name, dataModel is updated by device id; the grid
                // shows it after the rebuild in EditCompoundDevice.
                if (cancelResult == DialogResult.OK
                    && createCompoundEventDlg.CompoundEventNameChanged)
                {
                    this.dataModel.UpdateDeviceName(
                        item.DeviceId,
                        createCompoundEventDlg.NewCompoundEventName);
                }

                createCompoundEventDlg.Close();
                GC.Collect();

                return cancelResult;
            }
        }

        /// <summary>
        /// Null for a null or empty list. Rows whose ListObject is not an UltraDataRow are skipped,
        /// and a Tag that is not EventGridData becomes a null entry.
        /// </summary>
        private List<EventGridData> GetEventGridData(List<UltraGridRow> rows)
        {
            if (rows == null || rows.Count == 0)
            {
                return null;
            }

            return rows.Where(d => d.ListObject is UltraDataRow)
                .Select(r => ((UltraDataRow)r.ListObject).Tag as EventGridData).ToList();
        }

        /// <summary>
        /// Returns null when the row is null, has no UltraDataRow behind it, or its Tag is not
        /// EventGridData.
        /// </summary>
        private EventGridData GetEventGridData(UltraGridRow row)
        {
            if (row == null)
            {
                return null;
            }

            var dataRow = row.ListObject as UltraDataRow;
            if (dataRow == null)
            {
                return null;
            }

            return dataRow.Tag as EventGridData;
        }

        #endregion

        /// <summary>
        /// Reacts only to the AdditionalData column's edit button. After OK, if no row of this
        /// device and condition logs with Always, the user chooses: Yes sets this row's log
        /// schedule to Always, No removes all recording flags. Then every sibling row gets the
        /// current camera flag, DataChanged is raised and the node is reloaded so the images
        /// update.
        /// </summary>
        private void OnAdditonalDataClick(object sender, CellEventArgs e)
        {
            var currentRow = (UltraDataRow)e.Cell.Row.ListObject;
            var eventGridData = currentRow.Tag as EventGridData;
            if (eventGridData == null)
            {
                return;
            }

            if (e.Cell.Column.Key == ColAdditionalData)
            {
                var additionalDataModel = this.GetAdditionalDataModel(eventGridData);

                AdditionalDataDlg additonalDataDialog =
                    new AdditionalDataDlg(additionalDataModel);
                additonalDataDialog.Text = string.Format(
                    Resources.Resources.AdditionalDataDialogTitle,
                    eventGridData.DeviceName,
                    eventGridData.StateConditionName);
                additonalDataDialog.ShowDialog(this);

                if (additonalDataDialog.DialogResult == DialogResult.OK)
                {
                    if (!this.CheckLogScheduleIsAlways(eventGridData, false))
                    {
                        if (MessageBox.ShowQuestionYesNo(Res.AskToSetAlwaysSchedule) == DialogResult.Yes)
                        {
                            this.SetLogScheduleToAlways(eventGridData);
                        }
                        else
                        {
                            RemoveAdditionalDataRecording(additionalDataModel);
                        }
                    }

                    this.MarkAllRows(eventGridData.DeviceId, eventGridData.StateConditionId, additionalDataModel.HasCamerasSelected());

                    this.RaiseDataChangedEvent(new EventArgs());
                    this.OnShowData(this.currentNode);
                }
            }
        }

        /// <summary>
        /// Additional data models are cached per device id and state condition id; on first use the
        /// accessor loads one, passing true as its third argument.
        /// </summary>
        internal AdditionalDataModel GetAdditionalDataModel(EventGridData data)
        {
            AdditionalDataModel additionalDataModel;
            if (!this.dataModel.IsAdditionalDataModelAvailable(data.DeviceId, data.StateConditionId))
            {
                additionalDataModel = this.dataAccessor.GetAdditionalDataModel(data.DeviceId, data.StateConditionId, true);
                this.dataModel.SetAdditionalDataModel(additionalDataModel);
            }
            else
            {
                additionalDataModel = this.dataModel.GetAdditionalDataModel(data.DeviceId, data.StateConditionId);
            }

            return additionalDataModel;
        }

        /// <summary>
        /// Covers every item, including filtered-out ones, and marks only the items whose flag
        /// actually changed as dirty.
        /// </summary>
        internal static void RemoveAdditionalDataRecording(
            AdditionalDataModel additionalDataModel)
        {
            foreach (var additionalDataItem
                in additionalDataModel.GetUnfilteredDataItems())
            {
                if (additionalDataItem.AdditionalDataRecording)
                {
                    additionalDataItem.AdditionalDataRecording = false;
                    additionalDataItem.MarkDirty();
                }
            }
        }

        /// <summary>
        /// Searches the log column's current value list for the AlwaysFirst schedule and throws
        /// InvalidOperationException if it holds none.
        /// </summary>
        private void SetLogScheduleToAlways(EventGridData data)
        {
            var valueList = this.eventGrid.GetCol(ColLogSchedule).ValueList;
            for (var index = 0; index < valueList.ItemCount; index++)
            {
                var schedule = (EventScheduleData)valueList.GetValue(index);
                if (schedule.Order == EventScheduleOrderEnum.AlwaysFirst)
                {
                    data.LogSchedule = schedule;
                    data.MarkDirty();
                    return;
                }
            }

            throw new InvalidOperationException("missing always schedule");
        }

        /// <summary>
        /// True if any unfiltered row with the same device id and state condition id logs with
        /// AlwaysFirst. With excludeData the given row is skipped. Example: row A logs Always and
        /// row B Never for one device, so Check(A, true) is false and Check(B, false) is true.
        /// </summary>
        private bool CheckLogScheduleIsAlways(EventGridData data, bool excludeData)
        {
            foreach (var eventItem in this.eventModel.GetUnfilteredEventItems())
            {
                if (excludeData && eventItem.Equals(data))
                {
                    continue;
                }

                if (eventItem.DeviceId == data.DeviceId && eventItem.StateConditionId == data.StateConditionId && eventItem.LogSchedule.Order == EventScheduleOrderEnum.AlwaysFirst)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same search as CheckLogScheduleIsAlways, but it looks for rows with alarm recording
        /// cameras.
        /// </summary>
        private bool CheckEventHasAlarmRecordingCameras(EventGridData data, bool excludeData)
        {
            foreach (var eventItem in this.eventModel.GetUnfilteredEventItems())
            {
                if (excludeData && eventItem.Equals(data))
                {
                    continue;
                }

                if (eventItem.DeviceId == data.DeviceId && eventItem.StateConditionId == data.StateConditionId && eventItem.HasAlarmRecordingCameras)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the flag on unfiltered rows too; grid images change only when UpdateRow next runs
        /// for them.
        /// </summary>
        internal void MarkAllRows(Guid deviceId, Guid stateConditionId, bool hasCamerasSelected)
        {
            // Update the additonal data flag for all event grid rows displaying this event with different alarm category.
            foreach (var gridData in this.eventModel.GetUnfilteredEventItems())
            {
                if (gridData.DeviceId == deviceId &&
                    gridData.StateConditionId == stateConditionId)
                {
                    gridData.AdditionalData = hasCamerasSelected;
                }
            }
        }

        private static Bitmap GetAdditionalDataImage(bool additionalDataSelected)
        {
            if (!additionalDataSelected)
            {
                return null;
            }

            return Res.AdditionalData_16;
        }

        private void UpdateVisibilityOfEventStateOnMapControls(bool visible)
        {
            this.advancedStateDisplayGroupBox.Visible = visible;
        }

        /// <summary>
        /// All five handlers are detached while the model's values are written, so these writes
        /// raise no DataChanged and the priority handler cannot call back into this method. The
        /// -=/+= pairs also keep each handler at one subscription, including the enable handler
        /// already attached by the designer. Priority, color and blinking controls are enabled only
        /// when the model is enabled.
        /// </summary>
        private void UpdateEventStateOnMapControls(EventStateOnMapDataModel model)
        {
            this.priorityOnMapNumericUpDown.TextChanged -= this.OnPriorityTextChanged;
            this.backGroundColorPictureBox.BackColorChanged -= this.OnPictureBoxBackColorChanged;
            this.blinkingCheckBox.CheckStateChanged -= this.OnBlinkingCheckStateChanged;
            this.enableColorStatesCheckBox.CheckStateChanged -= this.OnEnableColorStatesChanged;
            this.backGroundColorButton.Click -= this.OnColorPickerButtonClick;
            this.priorityOnMapNumericUpDown.Value = model.Priority;
            this.backGroundColorPictureBox.BackColor = model.Color;
            this.blinkingCheckBox.Checked = model.Blinking;
            this.enableColorStatesCheckBox.Checked = model.Enabled;

            if (this.enableColorStatesCheckBox.Checked)
            {
                this.priorityOnMapNumericUpDown.Enabled = true;
                this.blinkingCheckBox.Enabled = true;
                this.backGroundColorPictureBox.Enabled = true;
                this.backGroundColorButton.Enabled = true;
            }
            else
            {
                this.priorityOnMapNumericUpDown.Enabled = false;
                this.blinkingCheckBox.Enabled = false;
                this.backGroundColorPictureBox.Enabled = false;
                this.backGroundColorButton.Enabled = false;
            }

            this.priorityOnMapNumericUpDown.TextChanged += this.OnPriorityTextChanged;
            this.backGroundColorPictureBox.BackColorChanged += this.OnPictureBoxBackColorChanged;
            this.blinkingCheckBox.CheckStateChanged += this.OnBlinkingCheckStateChanged;
            this.enableColorStatesCheckBox.CheckStateChanged += this.OnEnableColorStatesChanged;
            this.backGroundColorButton.Click += this.OnColorPickerButtonClick;
        }


        /// <summary>
        /// Unchecking needs confirmation. Cancel checks the box again, which runs this handler once
        /// more with Checked true and enables everything, so the outer call just returns. The state
        /// is written into the model held in the priority control's Tag.
        /// </summary>
        private void OnEnableColorStatesChanged(object sender, EventArgs e)
        {
            if (this.enableColorStatesCheckBox.Checked == false)
            {
                var result = MessageBox.ShowExclamationOKCancel(Resources.Resources.AdvancedStateDisplayMessageBoxWarning);
                if (result == DialogResult.Cancel)
                {
                    this.enableColorStatesCheckBox.Checked = true;
                    return;
                }
            }
            var eventStateOnMapModel = (EventStateOnMapDataModel)this.priorityOnMapNumericUpDown.Tag;
            if (this.enableColorStatesCheckBox.Checked)
            {
                this.priorityOnMapNumericUpDown.Enabled = true;
                this.blinkingCheckBox.Enabled = true;
                this.backGroundColorPictureBox.Enabled = true;
                this.backGroundColorButton.Enabled = true;
                eventStateOnMapModel.Enabled = true;
            }
            else
            {
                this.priorityOnMapNumericUpDown.Enabled = false;
                this.blinkingCheckBox.Enabled = false;
                this.backGroundColorPictureBox.Enabled = false;
                this.backGroundColorButton.Enabled = false;
                eventStateOnMapModel.Enabled = false;
            }
            this.LogExtendedMapDisplayEvent("OnEnableColorStatesChanged", eventStateOnMapModel);
            this.RaiseDataChangedEvent(new EventArgs());
        }
        /// <summary>
        /// Only the picture box color changes here; its BackColorChanged handler writes the color
        /// into the model.
        /// </summary>
        private void OnColorPickerButtonClick(object sender, EventArgs e)
        {
            DialogResult dialogResult = this.colorDialog1.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                Color color = this.colorDialog1.Color;
                this.backGroundColorPictureBox.BackColor = color;
            }
        }

        private void OnPriorityTextChanged(object sender, EventArgs eventArgs)
        {
            this.UpdatePriorityForEventStateOnMapDataModel();
            this.LogExtendedMapDisplayEvent("OnPriorityTextChanged", (EventStateOnMapDataModel)this.priorityOnMapNumericUpDown.Tag);
        }

        /// <summary>
        /// The designer limits the value to 1 to 99. The accessor returns the model to use from now
        /// on; it replaces the Tag and the controls are refreshed from it.
        /// </summary>
        private void UpdatePriorityForEventStateOnMapDataModel()
        {
            var priority = (int)this.priorityOnMapNumericUpDown.Value;
            var model = (EventStateOnMapDataModel)this.priorityOnMapNumericUpDown.Tag;
            model = this.eventStateOnMapDataAccessor.UpdatePriorityForEventStateOnMapDataModel(priority, model);
            this.priorityOnMapNumericUpDown.Tag = model;
            this.UpdateEventStateOnMapControls(model);
            this.RaiseDataChangedEvent(new EventArgs());
        }

        /// <summary>
        /// The color is stored in the model as an ARGB integer.
        /// </summary>
        private void OnPictureBoxBackColorChanged(object sender, EventArgs e)
        {
            var currentModel = (EventStateOnMapDataModel)this.priorityOnMapNumericUpDown.Tag;
            currentModel.ColorArgb = this.backGroundColorPictureBox.BackColor.ToArgb();
            this.LogExtendedMapDisplayEvent("OnPictureBoxBackColorChanged", currentModel);
            this.RaiseDataChangedEvent(new EventArgs());
        }

        private void OnBlinkingCheckStateChanged(object sender, EventArgs e)
        {
            var currentModel = (EventStateOnMapDataModel)this.priorityOnMapNumericUpDown.Tag;
            currentModel.Blinking = this.blinkingCheckBox.Checked;
            this.LogExtendedMapDisplayEvent("OnBlinkingCheckStateChanged", currentModel);
            this.RaiseDataChangedEvent(new EventArgs());
        }

        /// <summary>
        /// The model's string form is written to the debug log with the handler name.
        /// </summary>
        private void LogExtendedMapDisplayEvent(string eventName, EventStateOnMapDataModel currentModel)
        {
            Logger.DebugFormat("{0} occured for: {1}", eventName, currentModel);
        }

        private void EventGridOnClickCell(object sender, ClickCellEventArgs e)
        {
            this.OnRowSelectionEnableToolbar(e);
        }

        /// <summary>
        /// True when the clicked cell belongs to a row or during initialization from OnShowData.
        /// The null-conditional chain makes a null e safe, and the non-short-circuit | evaluates
        /// both sides.
        /// </summary>
        private void OnRowSelectionEnableToolbar(ClickCellEventArgs e, bool isInitialize = false)
        {
            if (e?.Cell?.Row != null | isInitialize)
            {
                var selectedRows = this.eventGrid.GetSelectedRows();
                var eventGridData = this.GetEventGridData(selectedRows);
                this.RaiseEnableStateChangedEvent(eventGridData);
            }
        }
    }
}
