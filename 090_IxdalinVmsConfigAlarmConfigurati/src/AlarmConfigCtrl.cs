/*
 * Shows an event tree beside a grid of alarm settings and lets the user edit the alarm of each
 * device under the selected event node. When a tree node that can store event settings is
 * selected, FillGrid asks AlarmDataProvider for AlarmGridItem objects, applies the optional text
 * filter and adds one UltraDataRow per item, with the item kept in the row's Tag. Grid events
 * carry edits back: BeforeCellUpdate rejects edits that are not allowed, AfterCellUpdate and the
 * cell-button handlers write into the item's AlarmSetting, and the cameo, sound and options
 * dialogs change the setting through the shared static broker. The Load handler must run before
 * the rest of OnLoad, because it creates the data provider and the tree controller that OnLoad
 * then uses. OnAccept, OnCancel, OnActivate, the global settings dialog and map reset messages all
 * rebuild the tree and reselect a node. State shared between handlers is the current node, the
 * current filter and the last grid context menu.
 */
namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.IoCServiceProvider;
    using Ixdalin.PerformanceMonitoring;
    using Ixdalin.PerformanceMonitoring.Timing;
    using Ixdalin.Utilities;
    using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Core.EventTree;
    using Ixdalin.Vms.Filter;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
    using Ixdalin.Vms.Frontend.ConfigClient.SharedControls.MapControl;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.EventsModel;
    using Ixdalin.Vms.Shared.PowerViewer;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinTree;
    using ObjectRepository;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Documents;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Maps;
    using ObjectRepository.Packages.OtherDevices.VideoAnalytic;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Schedules;
    using ObjectRepository.Packages.SystemSettings;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.Vms.Events;
    /// <summary>
    /// User control for Alarm settings tab of Configuration Client
    /// </summary>
    [VisibleInPowerViewer(false)]
    public class AlarmConfigCtrl : Ixdalin.Vms.Config.Core.ConfigurationControl, IGridContextMenuBuilder, IPerformanceItemUser,  IMessageHandler<MapConfigurationChangedMessage>
    {
        string lastFullPath = string.Empty;
        //To get the full path when any of the group node is selected.Then need to 
        //set the last selected node when perform re-activate operation(e.g. Config changed notification)  
        public string SelectedNodeFullPath
        {
            // Read from the tree's current selection every time, so it follows the live selection
            // rather than any stored path.
            get { return TreeHelper.GetSelectedNodeFullpath(ultraTreeAlarms); }
        }

        #region fields
        /// <summary>
        /// Static, so every instance of this control shares one broker, read once when the type is
        /// first used; it feeds the data provider, the tree controller, the alarm options
        /// transaction and resource lookups.
        /// </summary>
        private static ObjectBroker broker = ObjectRepository.Vms.ObjectRepositoryAccess.Latest;
        /// <summary>
        /// Inclusive priority range applied to the Priority column in InitGrid; the data column's
        /// default priority is the maximum, 100.
        /// </summary>
        private const int MIN_ALARM_PRIORITY_VALUE = 1;
        private const int MAX_ALARM_PRIORITY_VALUE = 100;

        /// <summary>
        /// Column keys used by both the data source band and the grid band; a grid column binds to
        /// the data column with the same key, so a key must be changed in both places.
        /// </summary>
        private const string EVENTDATACONDITION = "EventDataCondition";
        private const string DEVICE = "Device";
        private const string NETWORKADDRESS = "Networkaddress";
        private const string TITLE = "Title";
        private const string COLOR = "Color";
        private const string BLINK = "Blink";
        /// <summary>
        /// Prefix that AddDataRow and SetCameoColumnVisibility join with an index to build the
        /// cameo keys, e.g. "Cameo" + "3" gives the key of CAMEO_3.
        /// </summary>
        private const string CAMEO = "Cameo";
        private const string CAMEO_0 = "Cameo0";
        private const string CAMEO_1 = "Cameo1";
        private const string CAMEO_2 = "Cameo2";
        private const string CAMEO_3 = "Cameo3";
        private const string CAMEO_4 = "Cameo4";
        private const string PRIORITY = "Priority";
        private const string WAVFILE = "WavFile";
        private const string ALARMOPTIONS = "AlarmOptions";

        private System.Windows.Forms.Splitter splitter1;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource alarmSource;
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinTree.UltraTree ultraTreeAlarms;
        private BackgroundPicture backgroundPicture;
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGridAlarms;
        private AlarmDataProvider dataProvider;
        private EventTreeController eventTreeController;
        private IEventManager eventManager;
        private Ixdalin.Vms.Config.Core.Tool btnClearCellTool;
        private Ixdalin.Vms.Config.Core.Tool btnResourceManagerTool;
        private Ixdalin.Vms.Config.Core.Tool btnGlobalSettingsTool;
        private System.Windows.Forms.ContextMenu gridContextMenu;
        /// <summary>
        /// Action from the last GridContextMenuHelper that unhooks its menu; SetupContextMenu calls
        /// it before building a new helper, so menu builders do not pile up each time the grid is
        /// filled.
        /// </summary>
        private System.Action deregisterContextMenuHandler;
        private System.Windows.Forms.MenuItem menuItemClearValue;
        /// <summary>
        /// Ensures the missing-nodes notice appears at most once for the lifetime of this control,
        /// even though OnActivate runs many times.
        /// </summary>
        private bool isMissingEventTreeNodesMessageShown;
        /// <summary>
        /// Cameo appearances are created once in InitGrid and shared by every cameo cell;
        /// UpdateCameoAppearance only points cells at them.
        /// </summary>
        private Infragistics.Win.Appearance cameo_live;
        private Infragistics.Win.Appearance cameo_empty;
        private Infragistics.Win.Appearance cameo_playback;
        private Infragistics.Win.Appearance cameo_map;
        private Infragistics.Win.Misc.UltraGroupBox groupBox;
        private System.Windows.Forms.Panel leftPanel;
        private Infragistics.Win.Appearance cameo_document;
        private Infragistics.Win.Appearance cameo_mapviewport;
        /// <summary>
        /// Null means no filter, and FillGrid then adds every item; set in OnFilterChanged.
        /// </summary>
        private IFilter currentFilter;
        /// <summary>
        /// Null while the selected tree node cannot store event settings; the grid is hidden then.
        /// </summary>
        private EventNode currentNode;
        /// <summary>
        /// Kept so OnFilterChanged can rebuild the group box caption after it clears the grid.
        /// </summary>
        private UltraTreeNode currentNodeTreeNode;
        /// <summary>
        /// Context of the last context menu that was opened, stored by BuildGridContextMenu and
        /// read by btnClearCell_Click when the call comes from the menu item.
        /// </summary>
        private GridContext gridContext;
        /// <summary>
        /// A default stopwatch, so the Start and Stop calls in the tree select handler work before
        /// Initialize puts in the provider's counter.
        /// </summary>
        private IStopWatch pcFillGridStopWatch = new DefaultStopWatch();
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor which creates alarm configuration control and initializes it.
        /// </summary>
        public AlarmConfigCtrl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            //to display the link image in the background
            backgroundPicture = new BackgroundPicture(Res.Background_AlarmsTop, Res.Background_Left, Res.BACKGROUND_HELPTEXT_ALARMS);
            // The picture fills the left panel under the group box and can only be seen while
            // ShowBackgroundImage keeps the group box hidden, that is, until an event node is
            // selected.
            leftPanel.Controls.Add(backgroundPicture);
            backgroundPicture.Dock = DockStyle.Fill;
            ShowBackgroundImage(true);

            //add a context menu for "clear cell" feature (i.e. remove an alarm camera)
            gridContextMenu = new ContextMenu();
            // In WinForms menus a "-" caption makes a separator line; it comes before the clear
            // item.
            gridContextMenu.MenuItems.Add("-");
            // The menu item and the toolbar button share btnClearCell_Click, which tells them
            // apart by sender to choose the cell to clear.
            menuItemClearValue = new MenuItem(Res.GetString("MENU_ITEM_CLEAR_VALUE"), new System.EventHandler(this.btnClearCell_Click));
            gridContextMenu.MenuItems.Add(menuItemClearValue);

            // wav file should always show the label, not the icon
            GridHelper.GetCol(ultraGridAlarms, WAVFILE).Nullable = Nullable.Nothing;
            // InitializeComponent set these data columns to object and gave WAVFILE a default of
            // ""; retyping them and setting the defaults to null lets AfterCellUpdate cast the
            // cell values straight to the setting types.
            alarmSource.Band.Columns[WAVFILE].DataType = typeof(ResourceDataObject);
            alarmSource.Band.Columns[WAVFILE].DefaultValue = null;

            // The cameo columns hold AlarmCameoDataObject, the type that UpdateCameoAppearance and
            // AfterCellUpdate expect.
            alarmSource.Band.Columns[CAMEO_0].DataType = typeof(AlarmCameoDataObject);
            alarmSource.Band.Columns[CAMEO_0].DefaultValue = null;
            alarmSource.Band.Columns[CAMEO_1].DataType = typeof(AlarmCameoDataObject);
            alarmSource.Band.Columns[CAMEO_1].DefaultValue = null;
            alarmSource.Band.Columns[CAMEO_2].DataType = typeof(AlarmCameoDataObject);
            alarmSource.Band.Columns[CAMEO_2].DefaultValue = null;
            alarmSource.Band.Columns[CAMEO_3].DataType = typeof(AlarmCameoDataObject);
            alarmSource.Band.Columns[CAMEO_3].DefaultValue = null;
            alarmSource.Band.Columns[CAMEO_4].DataType = typeof(AlarmCameoDataObject);
            alarmSource.Band.Columns[CAMEO_4].DefaultValue = null;

            // Must come after InitializeComponent, because InitGrid looks up grid columns and adds
            // appearances to the layout that the designer code built.
            InitGrid();
            
            // These captions replace the ones loaded from the form's resources.
            GridHelper.GetCol(ultraGridAlarms, PRIORITY).Header.Caption = Res.Priority;
            GridHelper.GetCol(ultraGridAlarms, DEVICE).Header.Caption = Res.Name;  
            GridHelper.GetCol(ultraGridAlarms, TITLE).Header.Caption = Res.Title;
            GridHelper.GetCol(ultraGridAlarms, COLOR).Header.Caption = Res.Color;
            GridHelper.GetCol(ultraGridAlarms, BLINK).Header.Caption = Res.BlinkHotspot;
            this.FilterTextBox.Enabled = true;
            this.FilterTextBox.NullText = Res.FilterForAlarms;
            // Every change of the filter text rebuilds the grid through OnFilterChanged.
            this.FilterTextBox.FilterChanged += this.OnFilterChanged;
            this.FilterTextBox.ResetSize();

            // set permissions
            AreaServiceAccessor.SetArea(AreasEnum.KeyLockSettings,
                FilterTextBox);
        }

        #region Dispose

        /// <summary>Clean up any resources being used
        /// Precondition: component container must be initialized</summary>
        protected override void Dispose(bool disposing)
        {
            // alarmSource was created with this.components as its container, so disposing
            // components also disposes the data source.
            if (disposing) // we didn't create any unmanaged resources, we just call Dispose()
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion // Dispose


        /// <summary>
        /// User Control Loaded event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAlarmConfigCtrlLoad(object sender, System.EventArgs e)
        {
            // Initialize data provider for Alarm Tree
            dataProvider = new AlarmDataProvider(broker);

            // initialize event tree controller
            eventManager = ServiceProvider.GetObject<IEventManager>();
            // This handler runs inside base.OnLoad, so the provider and controller exist before
            // OnLoad goes on to fill the tree; eventManager is kept for the device types that
            // RebuildTree needs later.
            eventTreeController = new EventTreeController(ultraTreeAlarms, broker, new EventsChildrenFilter(),
                                                          new EventTreeImageProvider(), eventManager.DeviceTypes);
        }
        #endregion // Constructor

        #region Methods

        /// <summary>Method to initialize the component</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmConfigCtrl));
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.EVENTDATACONDITION, -1, null, 10114594, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.DEVICE, -1, null, 10114594, 1, 0, 0, Infragistics.Win.UltraWinGrid.SortIndicator.None, false);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.TITLE, -1, null, 10114595, 1, 0);
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.COLOR, -1, null, 10114595, 2, 0);
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.CAMEO_0, -1, null, 10114610, 0, 0);
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.CAMEO_1, -1, null, 10114610, 1, 0);
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.CAMEO_2, -1, null, 10114610, 2, 0);
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.CAMEO_3, -1, null, 10114610, 3, 0);
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.CAMEO_4, -1, null, 10114610, 4, 0);
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.PRIORITY, -1, null, 10114595, 0, 0);
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.WAVFILE, -1, null, 10114610, 5, 0);
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.ALARMOPTIONS, -1, null, 10114611, 0, 0);
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NetworkAddress", -1, null, 10114594, 2, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(AlarmConfigCtrl.BLINK, -1, null, 10114595, 3, 0);
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup1 = new Infragistics.Win.UltraWinGrid.UltraGridGroup(10114594);
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup2 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Alarm identity", 10114595);
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup3 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Alarm appearance", 10114610);
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup4 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Advanced", 10114611);
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.EVENTDATACONDITION);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.DEVICE);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.TITLE);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.COLOR);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.CAMEO_0);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.CAMEO_1);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn7 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.CAMEO_2);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn8 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.CAMEO_3);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn9 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.CAMEO_4);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn10 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.PRIORITY);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn11 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.WAVFILE);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn12 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.ALARMOPTIONS);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn13 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("NetworkAddress");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn14 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(AlarmConfigCtrl.BLINK);
            this.ultraTreeAlarms = new Infragistics.Win.UltraWinTree.UltraTree();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.ultraGridAlarms = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.alarmSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.leftPanel = new System.Windows.Forms.Panel();
            this.groupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.ConfigurationControl_Fill_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeAlarms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridAlarms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmSource)).BeginInit();
            this.leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox)).BeginInit();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // ConfigurationControl_Fill_Panel
            //    
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.leftPanel);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.splitter1);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.ultraTreeAlarms);
            resources.ApplyResources(this.ConfigurationControl_Fill_Panel, "ConfigurationControl_Fill_Panel");
            //
            // ultraTreeAlarms
            //
            resources.ApplyResources(this.ultraTreeAlarms, "ultraTreeAlarms");
            this.ultraTreeAlarms.HideSelection = false;
            this.ultraTreeAlarms.LeftImagesSize = new System.Drawing.Size(24, 24);
            this.ultraTreeAlarms.Name = "ultraTreeAlarms";
            //
            // splitter1
            //
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            //
            // ultraGridAlarms
            //
            this.ultraGridAlarms.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ultraGridAlarms.DataSource = this.alarmSource;
            appearance2.BackColor = System.Drawing.Color.White;
            appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            this.ultraGridAlarms.DisplayLayout.Appearance = appearance2;
            ultraGridColumn1.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn2.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            resources.ApplyResources(appearance3, "appearance2");
            ultraGridColumn2.Header.Appearance = appearance3;
            resources.ApplyResources(ultraGridColumn2.Header, "ultraGridColumn1.Header");
            resources.ApplyResources(ultraGridColumn2, "ultraGridColumn1");
            ultraGridColumn2.Width = 170;
            ultraGridColumn2.ForceApplyResources = "|Header";
            resources.ApplyResources(appearance5, "appearance3");
            ultraGridColumn4.Header.Appearance = appearance5;
            ultraGridColumn4.Width = 43;
            ultraGridColumn5.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            resources.ApplyResources(appearance8, "appearance4");
            ultraGridColumn5.Header.Appearance = appearance8;
            ultraGridColumn5.Width = 64;
            ultraGridColumn6.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn6.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            resources.ApplyResources(appearance13, "appearance5");
            ultraGridColumn6.Header.Appearance = appearance13;
            ultraGridColumn6.Header.Caption = resources.GetString("resource.Caption");
            ultraGridColumn6.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
            ultraGridColumn6.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn6.Width = 64;
            ultraGridColumn7.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            resources.ApplyResources(appearance15, "appearance6");
            ultraGridColumn7.Header.Appearance = appearance15;
            ultraGridColumn7.Header.Caption = resources.GetString("resource.Caption1");
            ultraGridColumn7.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
            ultraGridColumn7.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn7.Width = 62;
            ultraGridColumn8.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn8.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            resources.ApplyResources(appearance17, "appearance7");
            ultraGridColumn8.Header.Appearance = appearance17;
            ultraGridColumn8.Header.Caption = resources.GetString("resource.Caption2");
            ultraGridColumn8.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
            ultraGridColumn8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn8.Width = 66;
            ultraGridColumn9.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn9.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            resources.ApplyResources(appearance10, "appearance8");
            ultraGridColumn9.Header.Appearance = appearance10;
            ultraGridColumn9.Header.Caption = resources.GetString("resource.Caption3");
            ultraGridColumn9.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
            ultraGridColumn9.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn9.Width = 60;
            ultraGridColumn10.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn10.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            resources.ApplyResources(appearance12, "appearance9");
            ultraGridColumn10.Header.Appearance = appearance12;
            ultraGridColumn10.Header.Caption = resources.GetString("resource.Caption4");
            ultraGridColumn10.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
            ultraGridColumn10.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn10.Width = 64;
            resources.ApplyResources(appearance14, "appearance10");
            ultraGridColumn12.CellAppearance = appearance14;
            resources.ApplyResources(appearance4, "appearance11");
            ultraGridColumn12.Header.Appearance = appearance4;
            resources.ApplyResources(ultraGridColumn12, "ultraGridColumn9");
            ultraGridColumn12.Width = 50;
            ultraGridColumn12.ForceApplyResources = "";
            ultraGridColumn16.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            resources.ApplyResources(appearance11, "appearance12");
            ultraGridColumn16.Header.Appearance = appearance11;
            ultraGridColumn16.Header.Caption = resources.GetString("resource.Caption5");
            ultraGridColumn16.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
            resources.ApplyResources(ultraGridColumn16, "ultraGridColumn10");
            ultraGridColumn16.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn16.Width = 76;
            ultraGridColumn16.ForceApplyResources = "";
            resources.ApplyResources(appearance16, "appearance13");
            ultraGridColumn18.Header.Appearance = appearance16;
            ultraGridColumn18.Header.Caption = resources.GetString("resource.Caption6");
            ultraGridColumn18.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            ultraGridColumn18.Width = 95;
            ultraGridColumn19.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn19.Header.Caption = resources.GetString("resource.Caption7");
            ultraGridColumn20.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            resources.ApplyResources(appearance9, "appearance14");
            ultraGridColumn20.Header.Appearance = appearance9;
            ultraGridColumn20.Width = 75;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn12,
            ultraGridColumn16,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20});
            resources.ApplyResources(appearance18, "appearance15");
            ultraGridGroup1.Header.Appearance = appearance18;
            ultraGridGroup1.Header.Caption = resources.GetString("resource.Caption8");
            resources.ApplyResources(appearance19, "appearance16");
            ultraGridGroup2.Header.Appearance = appearance19;
            ultraGridGroup2.Header.Caption = resources.GetString("resource.Caption9");
            ultraGridGroup2.Key = "Alarm identity";
            resources.ApplyResources(appearance20, "appearance17");
            ultraGridGroup3.Header.Appearance = appearance20;
            ultraGridGroup3.Header.Caption = resources.GetString("resource.Caption10");
            ultraGridGroup3.Key = "Alarm appearance";
            resources.ApplyResources(appearance21, "appearance18");
            ultraGridGroup4.Header.Appearance = appearance21;
            ultraGridGroup4.Header.Caption = resources.GetString("resource.Caption11");
            ultraGridGroup4.Key = "Advanced";
            ultraGridBand1.Groups.AddRange(new Infragistics.Win.UltraWinGrid.UltraGridGroup[] {
            ultraGridGroup1,
            ultraGridGroup2,
            ultraGridGroup3,
            ultraGridGroup4});
            ultraGridBand1.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinGroup;
            resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
            this.ultraGridAlarms.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGridAlarms.DisplayLayout.InterBandSpacing = 10;
            this.ultraGridAlarms.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ultraGridAlarms.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;//disable delete
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.ultraGridAlarms.DisplayLayout.Override.CardAreaAppearance = appearance1;
            appearance7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))));
            appearance7.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance7.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(appearance7, "appearance20");
            appearance7.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.ultraGridAlarms.DisplayLayout.Override.HeaderAppearance = appearance7;
            this.ultraGridAlarms.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance22.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            this.ultraGridAlarms.DisplayLayout.Override.RowAppearance = appearance22;
            appearance23.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))));
            appearance23.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            appearance23.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.ultraGridAlarms.DisplayLayout.Override.RowSelectorAppearance = appearance23;
            this.ultraGridAlarms.DisplayLayout.Override.RowSelectorWidth = 12;
            this.ultraGridAlarms.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFree;
            this.ultraGridAlarms.DisplayLayout.Override.RowSpacingBefore = 2;
            this.ultraGridAlarms.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ultraGridAlarms.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridAlarms.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridAlarms.DisplayLayout.RowConnectorColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            this.ultraGridAlarms.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.Solid;
            resources.ApplyResources(this.ultraGridAlarms, "ultraGridAlarms");
            this.ultraGridAlarms.Name = "ultraGridAlarms";
            this.ultraGridAlarms.AfterCellUpdate += this.ultraGridAlarms_AfterCellUpdate;
            this.ultraGridAlarms.InitializeLayout += this.ultraGridAlarms_InitializeLayout;
            this.ultraGridAlarms.InitializeRow += this.ultraGridAlarms_InitializeRow;
            this.ultraGridAlarms.CellChange += this.OnGridAlarmsCellChange;
            this.ultraGridAlarms.ClickCellButton += this.ultraGridAlarms_ClickCellButton;
            this.ultraGridAlarms.AfterSelectChange += this.ultraGridAlarms_AfterSelectChange;
            this.ultraGridAlarms.BeforeEnterEditMode += this.OnUltraGridAlarmsBeforeEnterEditMode;
            this.ultraGridAlarms.BeforeCellUpdate += this.ultraGridAlarms_BeforeCellUpdate;
            //
            // alarmSource
            //
            ultraDataColumn1.DataType = typeof(object);
            ultraDataColumn1.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            ultraDataColumn4.DataType = typeof(System.Drawing.Color);
            ultraDataColumn5.DataType = typeof(object);
            ultraDataColumn6.DataType = typeof(object);
            ultraDataColumn7.DataType = typeof(object);
            ultraDataColumn8.DataType = typeof(object);
            ultraDataColumn9.DataType = typeof(object);
            ultraDataColumn10.DataType = typeof(int);
            ultraDataColumn10.DefaultValue = MAX_ALARM_PRIORITY_VALUE;
            ultraDataColumn11.DataType = typeof(object);
            ultraDataColumn11.DefaultValue = "";
            ultraDataColumn12.DataType = typeof(System.Drawing.Bitmap);
            ultraDataColumn14.DataType = typeof(bool);
            ultraDataColumn14.DefaultValue = false;
            this.alarmSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5,
            ultraDataColumn6,
            ultraDataColumn7,
            ultraDataColumn8,
            ultraDataColumn9,
            ultraDataColumn10,
            ultraDataColumn11,
            ultraDataColumn12,
            ultraDataColumn13,
            ultraDataColumn14});
            //
            // leftPanel
            //
            this.leftPanel.Controls.Add(this.groupBox);
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Name = "leftPanel";
            //
            // groupBox
            //
            this.groupBox.ContentPadding.Bottom = 10;
            this.groupBox.ContentPadding.Left = 10;
            this.groupBox.ContentPadding.Right = 10;
            this.groupBox.ContentPadding.Top = 20;
            this.groupBox.Controls.Add(this.ultraGridAlarms);
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            //
            // AlarmConfigCtrl
            //
            this.Name = "AlarmConfigCtrl";
            resources.ApplyResources(this, "$this");
            this.Load += this.OnAlarmConfigCtrlLoad;
            this.ConfigurationControl_Fill_Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeAlarms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridAlarms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmSource)).EndInit();
            this.leftPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox)).EndInit();
            this.groupBox.ResumeLayout(false);            
            ResumeLayout(false);
            
        }
        #endregion InitializeComponent()

        #region Base implementation
        /// <summary>
        /// OnLoad
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // base.OnLoad raises Load and so runs OnAlarmConfigCtrlLoad; everything below depends
            // on the dataProvider and eventTreeController created there.
            base.OnLoad(e);
            // Only the clear-cell button is bound to the AlarmsConfiguration permission area; the
            // resource manager and global settings buttons are added with no area.
            btnClearCellTool = this.AddToolbarButton(Res.TOOLTIP_BTN_CLEAR_CELL, Res.Delete_24, new System.EventHandler(this.btnClearCell_Click), Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.AlarmsConfiguration);
            // Each of the three buttons starts its own toolbar group.
            btnClearCellTool.IsFirstInGroup = true;
            btnResourceManagerTool = this.AddToolbarButton(Res.TOOLTIP_BTN_MANAGE_RESOURCES, Res.ManagerResources_24, new System.EventHandler(this.btnManageResources_Click));
            btnResourceManagerTool.IsFirstInGroup = true;
            btnGlobalSettingsTool = this.AddToolbarButton(Res.TOOLTIP_BTN_GLOBAL_SETTINGS, Res.GlobalSettings_24, new System.EventHandler(this.btnGlobalSettings_Click));
            btnGlobalSettingsTool.IsFirstInGroup = true;
            // Called only after btnClearCellTool exists, because UpdateButtonStates writes to it;
            // it is called again once the tree is filled.
            UpdateButtonStates();

            // Hooked before FillTreeView, so any node selected while the tree is being filled
            // already fills the grid.
            ultraTreeAlarms.AfterSelect += new AfterNodeSelectEventHandler(ultraTreeAlarms_AfterSelect);
            FillTreeView();
            // Hides cameo columns above the configured maximum, e.g. a maximum of 3 leaves Cameo0
            // to Cameo2 visible.
            SetCameoColumnVisibility(dataProvider.GlobalSettings.AlarmMaxCameos);
            // The Blink column depends on a system setting that other tabs can change, so
            // OnActivate repeats this call.
            UpdateBlinkColumnActivationState();
            UpdateButtonStates();
            // Set other permissions (tool button etc.)
            // as with the eventtreecontroller, the tool buttons can also be not available as the control is created only when it is needed
            AreaServiceAccessor.SetArea(AreasEnum.AlarmsConfiguration, this);
        }

        /// <summary>
        /// Sets up all grids. To be called only once when the dialog is created.
        /// </summary>
        private void InitGrid()
        {
            // Runs once from the constructor; calling it again would add the same keyed
            // appearances to the layout a second time.
            GridHelper.Init(this.ultraGridAlarms);
            GroupBoxHelper.Init(this.groupBox);
            // Limits Priority to MIN_ALARM_PRIORITY_VALUE through MAX_ALARM_PRIORITY_VALUE, 1 to
            // 100.
            GridHelper.SetIntCol(this.ultraGridAlarms, PRIORITY, MIN_ALARM_PRIORITY_VALUE, MAX_ALARM_PRIORITY_VALUE);
            // Sorts the network address column with an IP comparer rather than as plain text.
            GridHelper.SetIpComparer(this.ultraGridAlarms, NETWORKADDRESS);

            // The empty appearance has no image, so a cameo cell with no content shows nothing.
            this.cameo_empty = this.ultraGridAlarms.DisplayLayout.Appearances.Add("Empty");
            this.cameo_empty.Image = null;
            this.cameo_live = this.ultraGridAlarms.DisplayLayout.Appearances.Add("CameoLive");
            this.cameo_live.Image = Res.CameoLive;
            // Cameo images are aligned left, so the cameo text can sit beside the icon.
            this.cameo_live.ImageHAlign = Infragistics.Win.HAlign.Left;
            this.cameo_playback = this.ultraGridAlarms.DisplayLayout.Appearances.Add("CameoPlayback");
            this.cameo_playback.Image = Res.CameoPlayback;
            this.cameo_playback.ImageHAlign = Infragistics.Win.HAlign.Left;
            this.cameo_map = this.ultraGridAlarms.DisplayLayout.Appearances.Add("CameoMap");
            this.cameo_map.Image = Res.CameoMap;
            this.cameo_map.ImageHAlign = Infragistics.Win.HAlign.Left;
            this.cameo_document = this.ultraGridAlarms.DisplayLayout.Appearances.Add("CameoDocument");
            this.cameo_document.Image = Res.CameoDocument;
            this.cameo_document.ImageHAlign = Infragistics.Win.HAlign.Left;
            this.cameo_mapviewport = this.ultraGridAlarms.DisplayLayout.Appearances.Add("CameoMapViewPort");
            this.cameo_mapviewport.Image = Res.CameoMapViewPort;
            this.cameo_mapviewport.ImageHAlign = Infragistics.Win.HAlign.Left; 
        }

        /// <summary>
        /// Initialize and setup grid context menu.
        /// </summary>
        /// <param name="excludeAlarmTitleColor">if true exclude alarm title and color column from grid context menu</param>
        private void SetupContextMenu(bool excludeAlarmTitleColor)
        {
            // Copy and paste uses Device as the identity column; the event data condition column
            // is never copied, since BeforeCellUpdate rejects every change to it.
            GridCopyPasteHelper helper = new GridCopyPasteHelper(ultraGridAlarms);
            helper.SetIdentityColumn(DEVICE);
            helper.ExcludeColumn(EVENTDATACONDITION);
            // True when the event type has a data condition; BeforeCellUpdate then rejects changes
            // to title and color, so these columns are also left out of copy and paste.
            if (excludeAlarmTitleColor)
            {
                helper.ExcludeColumn(TITLE);
                helper.ExcludeColumn(COLOR);
            }
            // One converter instance is shared by all five cameo columns.
            ICellDataConverter cellDataConverter = new AlarmCameoCellDataConverter();
            helper.SetCellDataConverter(CAMEO_0, cellDataConverter);
            helper.SetCellDataConverter(CAMEO_1, cellDataConverter);
            helper.SetCellDataConverter(CAMEO_2, cellDataConverter);
            helper.SetCellDataConverter(CAMEO_3, cellDataConverter);
            helper.SetCellDataConverter(CAMEO_4, cellDataConverter);
            helper.SetCellDataConverter(WAVFILE, new WaveFileCellDataConverter());
            helper.SetCellDataConverter(ALARMOPTIONS, new AlarmOptionCellDataConverter());

            // Unhooks the previous menu helper; FillGrid calls this method every time it gets past
            // its early returns, so without this each refill would add another set of menu
            // builders.
            if (deregisterContextMenuHandler != null)
            {
                deregisterContextMenuHandler();
            }
            GridContextMenuHelper menuHelper = new GridContextMenuHelper(ultraGridAlarms);
            deregisterContextMenuHandler = menuHelper.GetDeregisterAction();
            // Two builders are added, the copy/paste helper and this control's
            // BuildGridContextMenu, each wrapped with the AlarmsConfiguration permission area.
            menuHelper.AddMenuBuilder(AreaServiceAccessor.Decorate(AreasEnum.AlarmsConfiguration, helper));
            menuHelper.AddMenuBuilder(AreaServiceAccessor.Decorate(AreasEnum.AlarmsConfiguration, this));
        }

        /// <summary>gets the title of the tab page (text of the button at the left side)</summary>
        protected override string Title
        {
            get
            {
                return Res.IDS_TITLEALARMS;
            }
        }

        /// <summary>
        /// gets the bitmap resource id of the button that represents the tab page (throw an exception if overriden!)
        /// </summary>
        protected override System.Drawing.Bitmap ActiveBitmap
        {
            get { return Res.MainAlarms_40; }
        }

        /// <summary>
        /// gets the bitmap resource id of the button that represents the tab page (throw an exception if overriden!)
        /// </summary>
        protected override System.Drawing.Bitmap InactiveBitmap
        {
            get { return Res.MainAlarms_40_i; }
        }

        // {E57983A6-B66F-4fe5-A16F-E65F8499B224}
        /// <summary>
        /// identify what help should be displayed
        /// </summary>
        protected override System.Guid HelpId
        {
            get { return new System.Guid(0xe57983a6, 0xb66f, 0x4fe5, 0xa1, 0x6f, 0xe6, 0x5f, 0x84, 0x99, 0xb2, 0x24); }
        }

        /// <summary>
        /// Called when the appearance changed. Set the appearance of all grids here. 
        /// Add to derived classes if necessary. 
        /// Called in ViewConfiguration_RegisterAppearance
        /// </summary>
        protected override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            base.OnAppearanceChanged(appearance);
            GridHelper.SetAppearance(ultraGridAlarms, appearance);
            // The splitter color comes from the host appearance under this key, while the grid
            // gets the whole appearance through GridHelper.
            splitter1.BackColor = appearance["ConfigClientSplitterColor"];
        }

        /// <summary>
        /// Called after a click on the Ok button.
        /// </summary>
        protected override void OnAccept()
        {
            // End the edit mode of an cell and accept it. 
            // If OnAccept is called from within a button eventhandler the edit changes 
            // of opened cell edits are lost. 
            GridHelper.EndEditing(ultraGridAlarms);

            // the base class will identify TextBoxes and NumericUpDown elements and ensure 
            // that the continuous updates are made persistent in the configuration
            this.AcceptChangesOfViewModels();

            // Changes are submitted only while the server can be reached; otherwise they stay
            // pending in the repository, and only the button states are updated.
            if (IsServerAvailable())
            {
                // Submit comes first, then the repository is marked clean, then OnActivate
                // rebuilds the tree and reselects the node to show what was saved.
                SubmitRepository();
                SetRepositoryClean();
                
                OnActivate(this);
            }
            UpdateButtonStates();
        }
        /// <summary>
        /// Called after a click on the Cancel button.
        /// </summary>
        protected override void OnCancel()
        {
            // Stop editing any grid. Mandatory because if the user confirmes popup-messages 
            // but has opended a grid cell for editing. The edit changes for e.g. a selected 
            // webbrowser gets lost.
            GridHelper.EndEditing(ultraGridAlarms);

            //rollback changes in the repository
            this.RejectRepository();

            // the base class will identify TextBoxes and NumericUpDown elements and ensure 
            // that the continuous updates are made non-persistent
            this.RejectChangesOfViewModels();
            //reselect the current tree node
            OnActivate(this);

            // FillGrid returns at once while the grid still has rows, or when no event node is
            // selected, so this call only has an effect when the grid is empty at this point.
            FillGrid(TreeHelper.GetSelectedNodeTag(this.ultraTreeAlarms) as EventNode);
        }


        /// <summary>
        /// Called after an other user control has been opened. 
        /// Trigger event can be a mouseclick on a treeview for the
        /// initialization of UI elements related to the selected treenode
        /// or a data import.
        /// Called by the base class when a tab button is pressed.
        /// </summary>
        /// <param name="lastActiveTab">the last active tab</param>
        protected override void OnActivate(Ixdalin.Vms.Config.Core.ConfigurationControl lastActiveTab)
        {
            // The tree is rebuilt before any node is selected, so the path to be selected exists
            // in the new tree.
            RebuildTree();
            EventConfigCtrl eventConfigCtrl = lastActiveTab as EventConfigCtrl;
            // When coming from the event configuration tab, the same node path is selected there
            // and here; otherwise the node that was last selected is selected again.
            if (eventConfigCtrl != null)
            {
                //this means it's under navigation from Event configuration tab.
                TreeHelper.SelectNode(this.ultraTreeAlarms, eventConfigCtrl.SelectedNodeFullPath);
            }
            else
            {
                //e.g. refresh notifciation activation
                TreeHelper.ReSelectNode(ultraTreeAlarms);
            }

            // update the state, because it has been possibly updated on the other tabs >>>>>>>>>>>>>>>>>>>>>>>>>>>;          
            UpdateBlinkColumnActivationState();
            // Called last, after the rebuild, so the check sees the current tree.
            CheckForMissingEventTreeNodes();
        }

        private void CheckForMissingEventTreeNodes()
        {
            // Shows the notice only if it has not been shown yet and the tree controller reports
            // missing event nodes; after that the flag keeps it from coming back.
            if (!isMissingEventTreeNodesMessageShown && eventTreeController.HasMissingEventNodes())
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowInformation(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.MissingAlarmsPageEventTreeNodes);
                isMissingEventTreeNodesMessageShown = true;
            }
        }

        /// <summary>
        /// Called before an other user control will be opened
        /// Called by the base class when a tab button is pressed.
        /// </summary>
        protected override void OnDeActivate()
        {
            // Commits any open cell editor before another tab takes over, so the typed value
            // reaches the setting.
            GridHelper.EndEditing(ultraGridAlarms);
        }

        // END OF >>>>>>>>>>>>>>>>>>>>>>>>>>>> Implementation of ConfigurationControl , which are called by the Application Framework
        /// <summary>
        /// fills the trreview with the alarm settings
        /// </summary>
        private void FillTreeView()
        {
            // Only the first root node is expanded, and only if the tree has any nodes.
            eventTreeController.Update();
            if (ultraTreeAlarms.Nodes.Count > 0)
            {
                ultraTreeAlarms.Nodes[0].Expanded = true;
            }
        }

        /// <summary>
        /// tree select handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ultraTreeAlarms_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
        {
            // Selection changes that leave zero or several nodes selected are ignored, and the
            // grid keeps its rows.
            if (e.NewSelections.Count != 1)
            {
                return;
            }
            // The grid is cleared first so that FillGrid's row-count check lets the new node's
            // rows in; this also blanks the group box caption.
            ClearGrid();
            BaseNode eventNode = (BaseNode)e.NewSelections[0].Tag;
            lastFullPath = e.NewSelections[0].FullPath;
            // Only nodes that can store event settings show the grid, and such nodes are cast to
            // EventNode; every other node shows the background picture.
            if (eventNode.CanStoreEventSettings)
            {
                ShowBackgroundImage(false);
                currentNodeTreeNode = e.NewSelections[0];
                currentNode = (EventNode)eventNode;

                this.groupBox.Text = GetGroupBoxLabel(currentNodeTreeNode);

                // The stopwatch, labelled with the node's display name, times the fill and the
                // re-sort together.
                this.pcFillGridStopWatch.SetDescription(eventNode.DisplayName);
                this.pcFillGridStopWatch.Start();
                FillGrid((EventNode)eventNode);
                GridHelper.RefreshSortedColumns(ultraGridAlarms);
                this.pcFillGridStopWatch.Stop();
            }
            else
            {
                // currentNode is cleared but currentNodeTreeNode is kept; OnFilterChanged checks
                // only currentNode before refilling.
                currentNode = null;
                ShowBackgroundImage(true);
            }
            UpdateButtonStates();
        }

        /// <summary>
        /// Returns GroupBox label dependent on current selected node.
        /// Assume device type nodes represent all device of its parent
        /// </summary>
        /// <param name="selectedNode">current selected node</param>
        /// <returns>GroupBox label</returns>
        private string GetGroupBoxLabel(UltraTreeNode selectedNode)
        {
            // A root node gets its own text; any other node gets its parent's and its own text put
            // into the IDS_EVENT_GROUPBOX_LABEL format, e.g. parent "Cameras" and node "Motion"
            // fill its two placeholders.
            if (null == selectedNode.Parent)
            {
                return selectedNode.Text;
            }
            return string.Format(Res.GetString("IDS_EVENT_GROUPBOX_LABEL"), selectedNode.Parent.Text, selectedNode.Text);
        }

        /// <summary>
        /// Shows the background image for no selected node
        /// </summary>
        /// <param name="showBackgroundImage">true, if you want to show the background image false if you want to
        /// hide the background image </param>
        private void ShowBackgroundImage(bool showBackgroundImage)
        {
            // Only the group box is toggled; the background picture docked under it in the same
            // panel shows whenever the box is hidden.
            this.groupBox.Visible = !showBackgroundImage;
        }

        /// <summary>
        /// Fills the grid based on eventNode's content
        /// </summary>
        /// <param name="eventNode">event node for which the values will be taken</param>
        private void FillGrid(EventNode eventNode)
        {
            // A null node, e.g. when the selected tag is not an EventNode, leaves the grid as it
            // is.
            if (null == eventNode)
            {
                return;
            }
            // A grid that already has rows is never refilled, so each caller that wants fresh rows
            // calls ClearGrid first, as the select handler and OnFilterChanged do.
            if (this.ultraGridAlarms.Rows.Count > 0)
            {
                // filling the grid should be basically only neccessary one time. Another call of the method 
                // happens when a camera is deleted because deleting a camera needs a refresh 
                // of all grids. 
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            IList<AlarmGridItem> eventList = dataProvider.GetAlarmGridItems(eventNode);
            // Whether the network address column is shown is decided by the first item alone; an
            // empty list hides it.
            bool showNetworkAddress = eventList.Count > 0 && eventList[0].IsNetworkDevice;
            GridHelper.GetCol(ultraGridAlarms, NETWORKADDRESS).Hidden = !showNetworkAddress;
            // The data condition column is shown only for event types whose condition kind is not
            // None, and its caption is the display name of that kind.
            GridHelper.GetCol(ultraGridAlarms, EVENTDATACONDITION).Hidden = eventNode.EventTypeDO.EventDataConditionKind == EventDataConditionKindEnum.None;
            GridHelper.GetCol(ultraGridAlarms, EVENTDATACONDITION).Header.Caption = EventTypeDataObject.EventDataConditionKindDisplayname(eventNode.EventTypeDO.EventDataConditionKind);
            // The context menu is rebuilt for each fill, because which columns can be pasted
            // depends on the event type's condition kind.
            this.SetupContextMenu(eventNode.EventTypeDO.EventDataConditionKind != EventDataConditionKindEnum.None);

            foreach (AlarmGridItem gridItem in eventList)
            {
                // With a filter set, every searchable text of the item is collected and the row is
                // added only if the filter matches that list.
                if (null != currentFilter)
                {
                    List<FilterValue> values = new List<FilterValue>();
                    // add device data condition (if any)
                    if (gridItem.EventDataCondition != null)
                    {
                        values.Add(new FilterValue(gridItem.EventDataCondition, ValueDescriptor.StringValue));
                    }
                    // add device name
                    values.Add(new FilterValue(gridItem.DeviceName, ValueDescriptor.StringValue));
                    // add network address
                    if (showNetworkAddress)
                    {
                        // The address is passed as an IP value, and only when its column is shown.
                        values.Add(new FilterValue(gridItem.NetworkAddress, ValueDescriptor.IPAddressValue));
                    }
                    // add alarm title
                    values.Add(new FilterValue(gridItem.AlarmSetting.Title, ValueDescriptor.StringValue));
                    // add alarm priority
                    values.Add(new FilterValue(gridItem.AlarmSetting.Priority.ToString(), ValueDescriptor.StringValue));
                    // add audio media resource
                    if (null != gridItem.AlarmSetting.MediaResource)
                    {
                        values.Add(new FilterValue(gridItem.AlarmSetting.MediaResource.DisplayName, ValueDescriptor.StringValue));
                    }
                    // add cameo contents
                    int maxCameos = dataProvider.GlobalSettings.AlarmMaxCameos;
                    for (int cameoIndex = 0; cameoIndex < maxCameos; cameoIndex++)
                    {
                        AlarmCameoDataObject cameo = gridItem.AlarmSetting.GetAlarmCameo(cameoIndex);
                        if (cameo != null)
                        {
                            values.Add(new FilterValue(cameo.ToString(), ValueDescriptor.StringValue));
                        }
                    }
                    // check if the filter is correct and add data row for row.
                    if (currentFilter.Match(values))
                    {
                        AddDataRow(gridItem, showNetworkAddress);
                    }
                }
                else
                {
                    AddDataRow(gridItem, showNetworkAddress);
                }
            }
            // The cursor goes back to the arrow once all rows are added.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Add a grid item to the grid
        /// </summary>
        /// <param name="gridItem">chosen grid item</param>
        /// <param name="showNetworkAddress">show networkadress</param>
        private void AddDataRow(AlarmGridItem gridItem, bool showNetworkAddress)
        {
            UltraDataRow row = this.alarmSource.Rows.Add(false);
            // CellActivation is a column property, so each added row sets it for the whole column;
            // whichever item is added last decides whether Title and Color can be edited.
            if (gridItem.EventDataCondition is SubjectGroupDataObject)
            {
                GridHelper.GetCol(ultraGridAlarms, COLOR).CellActivation = Activation.NoEdit;
                GridHelper.GetCol(ultraGridAlarms, TITLE).CellActivation = Activation.NoEdit;
            }
            else
            {
                GridHelper.GetCol(ultraGridAlarms, COLOR).CellActivation = Activation.AllowEdit;
                GridHelper.GetCol(ultraGridAlarms, TITLE).CellActivation = Activation.AllowEdit;
            }

            // GetGridItem reads the item back from this Tag through the grid row's ListObject.
            row.Tag = gridItem;
            row[EVENTDATACONDITION] = gridItem.EventDataConditionName;
            row[DEVICE] = gridItem.DeviceName;
            if (showNetworkAddress)
            {
                row[NETWORKADDRESS] = gridItem.NetworkAddress;
            }
            row[TITLE] = gridItem.AlarmSetting.Title;
            // The setting stores the color as an ARGB int; AfterCellUpdate turns it back with
            // ToArgb.
            row[COLOR] = Color.FromArgb(gridItem.AlarmSetting.ColorArgb);
            int maxCameos = dataProvider.GlobalSettings.AlarmMaxCameos;
            // Only the first AlarmMaxCameos cameo cells are filled; the rest keep their null
            // default.
            for (int i = 0; i < maxCameos; i++)
            {
                row[CAMEO + i.ToString()] = gridItem.AlarmSetting.GetAlarmCameo(i);
            }
            row[PRIORITY] = gridItem.AlarmSetting.Priority;
            row[BLINK] = gridItem.AlarmSetting.BlinkHotspots;
            row[WAVFILE] = gridItem.AlarmSetting.MediaResource;
            // The options column shows an image made from the setting, not the setting itself.
            row[ALARMOPTIONS] = AlarmOptionsImageProvider.GetImage(gridItem.AlarmSetting);
        }

        #region Cell_utility_handler methods
        /// <summary>
        /// Handles utility cell button presses of the grid
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void ultraGridAlarms_ClickCellButton(object sender, CellEventArgs e)
        {
            // get the grid item
            AlarmGridItem gridItem = GetGridItem(e.Cell.Row);
            // Rows with no AlarmGridItem in their Tag are ignored.
            if (null == gridItem)
            {
                return;
            }

            // determine current column
            string columnKey = e.Cell.Column.Key;
            switch (columnKey)
            {
                // SelectResource returns the current resource when the dialog is cancelled, so the
                // cell keeps its value; any new value reaches the setting through AfterCellUpdate.
                case WAVFILE:
                    {
                        //display resource selection dialog
                        ResourceDataObject currentResource = e.Cell.Value as ResourceDataObject;
                        e.Cell.Value = this.SelectResource(currentResource, typeof(AudioResourceDataObject));
                        break;
                    }

                // The five cameo columns share one dialog; the cell tells it which cameo is being
                // edited.
                case CAMEO_0:
                case CAMEO_1:
                case CAMEO_2:
                case CAMEO_3:
                case CAMEO_4:
                    {
                        //display cameo dialog
                        this.SelectCameoContent(e.Cell);
                        break;
                    }

                case ALARMOPTIONS:
                    {
                        // The options dialog changes the alarm setting inside a broker
                        // transaction, and Commit is reached only when the dialog ends with OK.
                        using (broker.Transaction.Begin())
                        {
                            // The last argument is true when the selected tree node is a
                            // StateValueNode.
                            AlarmOptionsDlg dialog = new AlarmOptionsDlg(gridItem.AlarmSetting, GetAlarmOptionsText(gridItem), broker, currentNode is StateValueNode);
                            DialogResult dialogResult = dialog.ShowDialog(this);
                            if (dialogResult == DialogResult.OK)
                            {
                                // A record-only alarm shows no cameos, so its cameo cells are
                                // cleared in the grid and in the setting and then disabled;
                                // otherwise they are set to NoEdit, which still lets the edit
                                // button open the dialog.
                                if (gridItem.AlarmSetting.IsRecordOnly)
                                {
                                    ClearCameoContent(e.Cell.Row, gridItem);
                                    EnableCameoContent(e.Cell.Row, Activation.Disabled);
                                }
                                else
                                {
                                    EnableCameoContent(e.Cell.Row, Activation.NoEdit);
                                }
                                // The image is refreshed only after the commit, so it is built
                                // from the committed setting.
                                broker.Transaction.Commit();
                                e.Cell.Value = AlarmOptionsImageProvider.GetImage(gridItem.AlarmSetting);

                                // The schedule warning is checked after the commit, against the
                                // saved options.
                                AdditionalDataLogScheduleWarning(gridItem);
                            }
                        }
                        break;
                    }
            }
            UpdateButtonStates();
        }
        private void AdditionalDataLogScheduleWarning(AlarmGridItem item)
        {
            // The check goes on only when the event type has additional data, its log schedule is
            // not the default always schedule, and the log and alarm schedules are different.
            if ((item.EventTypeDo.HasAdditionalData)
                && !(item.EventSetting.LogSchedule is DefaultAlwaysScheduleDataObject)
                && !ScheduleEquals(item.EventSetting.LogSchedule, item.EventSetting.AlarmSchedule))
            {
                // Only the first camera item with a camera is looked at: the method returns
                // silently if the events already log with a default or alarm schedule, otherwise
                // it warns once; either way it returns, so there is at most one warning per call.
                foreach (AlarmCameraItem cameraItem in item.AlarmSetting.AlarmCameraSettings)
                {
                    CameraDataObject camera = cameraItem.Camera;
                    if (null != camera)
                    {
                        // search event list for always or alarm schedule
                        if (this.FindAlwaysOrAlarmScheduleInEvents(item))
                        {
                            return;
                        }
                        Ixdalin.HostApplication.GuiHost.MessageBox.ShowWarningOkOnly(Res.AdditionalDataLogScheduleWarningAtAlarm);
                        return;
                    }
                }
            }
        }

        private bool FindAlwaysOrAlarmScheduleInEvents(AlarmGridItem item)
        {
            // A fresh filter, provider and accessor are built on the base class's broker each
            // call, so the event list matches the current repository.
            IEventDataObjectFilter filter = new EventDataObjectFilter(base.ObjectBroker); // update event data objects
            IEventDataObjectProvider eventDataObjectProvider = new EventDataObjectProvider(base.ObjectBroker, filter);
            EventDataAccessor eventDataAccessor = new EventDataAccessor(eventDataObjectProvider);
            EventNodeDataModel eventModel = eventDataAccessor.GetEventGridModel(item.EventTypeDo, "not necessary", item.StateCondition.StateCondition);
            foreach (EventGridData eventItem in eventModel.GetUnfilteredEventItems())
            {
                // Only event rows for the same device and the same state condition as the alarm
                // item count.
                if ((eventItem.DeviceId == item.DeviceDataObject.Id)
                     && (eventItem.StateConditionId == item.StateCondition.Id) )
                {
                    // Such a row is enough if its log schedule order is Default or its log
                    // schedule id equals the alarm schedule's id.
                    if ((EventScheduleOrderEnum.Default == eventItem.LogSchedule.Order)
                        || ScheduleEquals(item.EventSetting.AlarmSchedule, eventItem.LogSchedule.DataObjectId))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool ScheduleEquals(ScheduleDataObject a, ScheduleDataObject b)
        {
            // A null schedule is compared as Guid.Empty.
            return ScheduleEquals(a, (null == b) ? System.Guid.Empty : b.Id);
        }

        /// <summary>
        /// Two missing schedules are equal, a missing and a present one are not, and otherwise ids
        /// are compared; e.g. a null with Guid.Empty gives true, and a non-null with Guid.Empty
        /// gives false.
        /// </summary>
        private static bool ScheduleEquals(ScheduleDataObject a, System.Guid bid)
        {
            if (null == a && bid == System.Guid.Empty)
            {
                return true;
            }
            if (null != a && bid == System.Guid.Empty)
            {
                return false;
            }
            if (null == a && bid != System.Guid.Empty)
            {
                return false;
            }

            return a.Id.Equals(bid);
        }

        /// <summary>
        /// gets the hint text for the alarm option dialog
        /// </summary>
        /// <param name="item">grid item for which the information will be taken</param>
        /// <returns>concatenated alarm option dialog</returns>
        private string GetAlarmOptionsText(AlarmGridItem item)
        {
            // The same two-placeholder format as the group box label is nested: the device name
            // and the whole label of the selected node, e.g. "Camera 1" and the label built from
            // "Cameras" and "Motion"; a node must be selected.
            return string.Format(Res.GetString("IDS_EVENT_GROUPBOX_LABEL"), item.DeviceName, this.GetGroupBoxLabel(this.ultraTreeAlarms.SelectedNodes[0]));
        }

        /// <summary>
        /// clears all cells that contain cameo content in the given row of the grid
        /// </summary>
        /// <param name="row">row to clear</param>
        private void ClearCameoContent(UltraGridRow row, AlarmGridItem item)
        {
            // Every cell in the row is checked, and only the five cameo keys map to an index from
            // 0 to 4; any other cell keeps index -1 and is skipped.
            for (int i = 0; i < row.Cells.Count; i++)
            {
                int cameoIndex = -1;
                UltraGridCell cell = row.Cells[i];
                switch (cell.Column.Key)
                {
                    case CAMEO_0: cameoIndex = 0; break;
                    case CAMEO_1: cameoIndex = 1; break;
                    case CAMEO_2: cameoIndex = 2; break;
                    case CAMEO_3: cameoIndex = 3; break;
                    case CAMEO_4: cameoIndex = 4; break;
                }
                // Both the grid cell and the setting's cameo at the same index are cleared.
                if (cameoIndex > -1)
                {
                    cell.Value = null;
                    item.AlarmSetting.SetAlarmCameo(cameoIndex, null);
                }
            }
        }

        /// <summary>
        /// enables all cells that contain cameo content in the given row of the grid
        /// </summary>
        /// <param name="row">row to enable</param>
        /// <param name="activation">activation state to set</param>
        private void EnableCameoContent(UltraGridRow row, Activation activation)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                UltraGridCell cell = row.Cells[i];
                switch (cell.Column.Key)
                {
                    case CAMEO_0:
                    case CAMEO_1:
                    case CAMEO_2:
                    case CAMEO_3:
                    case CAMEO_4:
                        {
                            // Activation is set only when it differs from the current state.
                            if (cell.Activation != activation)
                            {
                                cell.Activation = activation;
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// validates the entered value depending on the column
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void ultraGridAlarms_BeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
        {
            // prevent event data col to update
            if (AlarmConfigCtrl.EVENTDATACONDITION.Equals(e.Cell.Column.Key))
            {
                // The event data condition column never accepts a new value.
                e.Cancel = true;
                return;
            }

            // prevent title and color col to modify
            if ((currentNode.EventTypeDO.EventDataConditionKind != EventDataConditionKindEnum.None) && (AlarmConfigCtrl.TITLE.Equals(e.Cell.Column.Key) || AlarmConfigCtrl.COLOR.Equals(e.Cell.Column.Key)))
            {
                // When the event type has a data condition, Title and Color are locked, the same
                // rule that keeps them out of copy and paste.
                e.Cancel = true;
                return;
            }

            // alarm title is a mandatory field, so prevent update with invalid value
            if (AlarmConfigCtrl.TITLE.Equals(e.Cell.Column.Key))
            {
                // A null or whitespace-only title is rejected, e.g. "   " trims to length 0; any
                // other text goes through.
                e.Cancel = e.NewValue == null || e.NewValue.ToString().Trim().Length == 0;
            }
        }

        /// <summary>
        /// assigns the entered value to the alarm settings object
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void ultraGridAlarms_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Rows with no AlarmGridItem are ignored.
            AlarmGridItem item = GetGridItem(e.Cell.Row);
            if (null == item)
            {
                return;
            }

            object value = e.Cell.Value;
            // value is type of DBNull: convert to null reference
            if (value is System.DBNull)
            {
                // Cleared cells hold DBNull, which is turned into null so the casts below give
                // null for reference types.
                value = null;
            }

            // Called before any change to the setting, for every column.
            item.MakeAlarmSettingPersistent();

            switch (e.Cell.Column.Key)
            {
                case TITLE:
                    // A null title is stored as an empty string.
                    item.AlarmSetting.Title = (null == value ? string.Empty : (string)value);
                    break;

                case PRIORITY:
                    // The value arrives already inside the 1 to 100 range set on the column in
                    // InitGrid.
                    item.AlarmSetting.Priority = (int)value;
                    break;

                case COLOR:
                    // The grid holds a Color, which is stored back as an ARGB int, the reverse of
                    // AddDataRow.
                    item.AlarmSetting.ColorArgb = ((Color)value).ToArgb();
                    break;

                case BLINK:
                    item.AlarmSetting.BlinkHotspots = (bool)value;
                    break;

                case WAVFILE:
                    item.AlarmSetting.MediaResource = (ResourceDataObject)value;
                    break;

                // Each cameo key maps to a fixed slot index, and the cell's icon is refreshed to
                // match the new content.
                case CAMEO_0:
                    item.AlarmSetting.SetAlarmCameo(0, (AlarmCameoDataObject)value);
                    UpdateCameoAppearance(e.Cell);
                    break;

                case CAMEO_1:
                    item.AlarmSetting.SetAlarmCameo(1, (AlarmCameoDataObject)value);
                    UpdateCameoAppearance(e.Cell);
                    break;

                case CAMEO_2:
                    item.AlarmSetting.SetAlarmCameo(2, (AlarmCameoDataObject)value);
                    UpdateCameoAppearance(e.Cell);
                    break;

                case CAMEO_3:
                    item.AlarmSetting.SetAlarmCameo(3, (AlarmCameoDataObject)value);
                    UpdateCameoAppearance(e.Cell);
                    break;

                case CAMEO_4:
                    item.AlarmSetting.SetAlarmCameo(4, (AlarmCameoDataObject)value);
                    UpdateCameoAppearance(e.Cell);
                    break;
            }
            UpdateButtonStates();
        }


        private void ultraGridAlarms_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // initialize cameo apperance
            UpdateCameoAppearance(e.Row.Cells[CAMEO_0]);
            UpdateCameoAppearance(e.Row.Cells[CAMEO_1]);
            UpdateCameoAppearance(e.Row.Cells[CAMEO_2]);
            UpdateCameoAppearance(e.Row.Cells[CAMEO_3]);
            UpdateCameoAppearance(e.Row.Cells[CAMEO_4]);
        }
        #region event handlers
        /// <summary>
        /// immediately sends a checkbox-value change
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void OnGridAlarmsCellChange(object sender, CellEventArgs e)
        {
            // CellChange fires while a cell is being edited, before the edit is committed, so the
            // Blink checkbox reaches the setting at once without waiting for AfterCellUpdate.
            UltraGridCell cell = e.Cell;
            AlarmGridItem item = GetGridItem(cell.Row);
            if (null == item)
            {
                return;
            }

            UltraGridColumn col = cell.Column;
            string key = col.Key;
            // Cells without a resolved editor are ignored.
            EmbeddableEditorBase editor = e.Cell.EditorResolved;
            if (editor == null)
            {
                return;
            }
            // The value is read as a bool through GridHelper; a null result stops here, and only
            // the Blink column uses the value.
            object value = GridHelper.GetCellValue<bool>(e.Cell);
            if (value == null)
            {
                return;
            }
            if (key == BLINK)
            {
                item.AlarmSetting.BlinkHotspots = (bool)value;
            }
        }

        #region empty event handlers
        // can't remove because it is referenced in InitializeComponent.
        private void ultraGridAlarms_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// The clear-cell button depends on which cells are selected, so every selection change
        /// updates it.
        /// </summary>
        private void ultraGridAlarms_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            this.UpdateButtonStates();
        }

        /// <summary>
        /// enable / disable buttons
        /// </summary>
        private void UpdateButtonStates()
        {
            // NOTES: we don't have to set the access states, because that's done by the GridCopyPasteHelper ;-)
            bool enabledClearWaveFile = false;
            // The button is turned on when any selected cell is a cameo or sound cell; the loop
            // stops at the first such cell.
            foreach (Infragistics.Win.UltraWinGrid.UltraGridCell cell in this.ultraGridAlarms.Selected.Cells)
            {
                switch (cell.Column.Key)
                {
                    case AlarmConfigCtrl.CAMEO_0:
                    case AlarmConfigCtrl.CAMEO_1:
                    case AlarmConfigCtrl.CAMEO_2:
                    case AlarmConfigCtrl.CAMEO_3:
                    case AlarmConfigCtrl.CAMEO_4:
                    case AlarmConfigCtrl.WAVFILE:
                        // found a cameo cell or a wav file cell
                        enabledClearWaveFile = true;
                        break;
                }
                if (enabledClearWaveFile)
                {
                    break;
                }
            }
            // The context menu item follows the toolbar button, though BuildGridContextMenu sets
            // it again from the clicked cell when the menu opens.
            btnClearCellTool.Enabled = enabledClearWaveFile;
            menuItemClearValue.Enabled = btnClearCellTool.Enabled;
        }

        /// <summary>
        /// clears the grid
        /// </summary>
        private void ClearGrid()
        {
            // Editing is ended before the rows are removed, so an open editor is not left on a row
            // that no longer exists.
            GridHelper.EndEditing(ultraGridAlarms);
            this.alarmSource.Rows.Clear();
            // The caption is cleared here; callers that refill the grid set it again.
            this.groupBox.Text = string.Empty;
        }

        /// <summary>
        /// gets the grid item for a given row
        /// </summary>
        /// <param name="row">row for which the grid item should be determined</param>
        /// <returns>item from row or null if not determinable</returns>
        private AlarmGridItem GetGridItem(UltraGridRow row)
        {
            // A null row gives null, and callers return early on null.
            if (null == row)
            {
                return null;
            }
            // The grid row's ListObject is the UltraDataRow from alarmSource, whose Tag AddDataRow
            // set to the item.
            UltraDataRow dataRow = row.ListObject as UltraDataRow;
            return dataRow.Tag as AlarmGridItem;
        }

        /// <summary>
        /// updates the cameo cell apperance
        /// </summary>
        /// <param name="cell">cell to update</param>
        private void UpdateCameoAppearance(UltraGridCell cell)
        {
            // A record-only alarm has no cameos, so each cameo cell loses its icon and is
            // disabled.
            AlarmGridItem item = GetGridItem(cell.Row);
            if (item != null && item.AlarmSetting != null && item.AlarmSetting.IsRecordOnly)
            {
                cell.Appearance = null;
                cell.Activation = Activation.Disabled;
                return;
            }
            // NoEdit keeps typing out while the edit button still opens the cameo dialog.
            cell.Activation = Activation.NoEdit;
            AlarmCameoDataObject cameo = cell.Value as AlarmCameoDataObject;
            if (cameo == null)
            {
                // An empty cameo gets the shared empty appearance, with its fore color reset.
                cell.Appearance = this.cameo_empty;
                cell.Appearance.ResetForeColor();
                return;
            }
            // The icon is chosen by the type of the content: camera, map, document or map
            // viewport.
            CoreDataObject cameoObject = cameo.CameoObject;
            if (cameoObject != null)
            {
                if (cameoObject is CameraDataObject)
                {
                    // For cameras, action 0 gives the live icon and any other action the playback
                    // icon.
                    if (cameo.CameoAction == 0 /* live */)
                    {
                        cell.Appearance = this.cameo_live;
                    }
                    else
                    {
                        cell.Appearance = this.cameo_playback;
                    }
                }
                else if (cameoObject is MapDataObject)
                {
                    cell.Appearance = this.cameo_map;
                }
                else if (cameoObject is DocumentDataObject)
                {
                    cell.Appearance = this.cameo_document;
                }
                else if (cameoObject is MapViewportDataObject)
                {
                    cell.Appearance = this.cameo_mapviewport;
                }
            }
            else
            {
                // cameo that was marked but cannot be fetched
                // empty cameo
                cell.Appearance = null;
            }
        }

        /// <summary>
        /// selects content using the cameo content dialog into the current cell
        /// </summary>
        /// <param name="cell">cell to update with the content</param>
        private void SelectCameoContent(UltraGridCell cell)
        {
            // determine grid item
            AlarmGridItem gridItem = GetGridItem(cell.Row);
            if (null == gridItem)
            {
                return;
            }

            // display cameo content selection dialog
            AlarmCameoDataObject cameo = cell.Value as AlarmCameoDataObject;
            // The dialog works on the row's setting and is preset with the current cameo, if there
            // is one.
            SelectCameoContentDlg dialog = new SelectCameoContentDlg(gridItem.AlarmSetting, cameo);
            if (cameo != null)
            {
                dialog.SelectedItem = new SelectedCameoObject(cameo.CameoNode, (VideoDeviceAlarmAction)cameo.CameoAction);
            }
            if (DialogResult.OK == dialog.ShowDialog(this))
            {
                // determine selected object
                SelectedCameoObject selection = dialog.SelectedItem;
                // The preset position number comes from the panoramic preset when there is one,
                // otherwise it is 0.
                int posNr = (selection.PanoramicPreset != null) ? selection.PanoramicPreset.PosNr : 0;
                // When a camera was picked, its recording and panoramic options are updated in the
                // setting before the cell changes.
                if (dialog.SelectedCamera != null)
                {
                    SetRecordAndPanoramicAlarmOption(dialog.SelectedCamera, dialog.RecordCamera, selection.IsPanoramic);
                }
                // update cell and set dirty flag
                cell.Value = new AlarmCameoDataObject(selection.LogicalTreeNodeDataObject, (int)selection.AlarmAction, posNr);
            }
        }

        private void SetRecordAndPanoramicAlarmOption(CameraDataObject camera, bool recordCamera, bool isPanoramicCamera)
        {
            // Works on the active row, which is the row whose cameo button was just clicked.
            AlarmGridItem gridItem = GetGridItem(this.ultraGridAlarms.ActiveRow);
            if (gridItem == null || gridItem.AlarmSetting == null || gridItem.AlarmSetting.AlarmCameraSettings == null)
            {
                return;
            }
            AlarmCameraItem foundItem = null;
            // Finds the first camera item for the same camera id; items with no camera are
            // skipped.
            foreach (AlarmCameraItem item in gridItem.AlarmSetting.AlarmCameraSettings)
            {
                // match camera
                if (item.Camera == null || item.Camera.Id != camera.Id)
                {
                    continue;
                }

                // An entry with no recording, no preset, no aux command and no panoramic flag
                // holds nothing, so it is removed; the loop ends at once after the removal.
                if (!recordCamera && item.PredefinedPosition == null && item.AuxCommand == null && !isPanoramicCamera)
                {
                    // remove
                    gridItem.AlarmSetting.AlarmCameraSettings.Remove(item);
                    break;
                }
                else // update
                {
                    // Otherwise the existing entry is kept and only its recording flag is updated.
                    foundItem = item;
                    foundItem.Recording = recordCamera;
                }
                break;
            }

            // add
            if (foundItem == null && (recordCamera || isPanoramicCamera))
            {
                foundItem = new AlarmCameraItem();
                foundItem.Camera = camera;
                if (recordCamera)
                {
                    foundItem.Recording = true;
                }
                gridItem.AlarmSetting.AlarmCameraSettings.Add(foundItem);
            }

            // The options image is rebuilt, because the camera list it shows may have changed.
            UltraGridCell cell = this.ultraGridAlarms.ActiveRow.Cells[ALARMOPTIONS];
            cell.Value = AlarmOptionsImageProvider.GetImage(gridItem.AlarmSetting);
        }

        /// <summary>
        /// displays the resource selection dialog
        /// </summary>
        /// <param name="res">currently selected resource (see parameter resType) or null</param>
        /// <param name="resType">resource type of currently selected resource</param>
        /// <returns>selected resource or currently selected</returns>
        private ResourceDataObject SelectResource(ResourceDataObject res, System.Type resourceType)
        {
            // The controller is limited to the given resource type, which is the audio type when
            // called for the sound column.
            Ixdalin.Vms.Config.ResourcesListCtrl.ResourceController resCtrl = new Ixdalin.Vms.Config.ResourcesListCtrl.ResourceController();
            resCtrl.Init(broker, resourceType);
            if (res != null)
            {
                // The current resource, if any, is preselected in the dialog.
                resCtrl.SelectedItems = new List<System.Guid> { res.Id };
            }
            if (System.Windows.Forms.DialogResult.OK == resCtrl.ShowSelectResourceDlg(this, false))
            {
                if (resCtrl.SelectedItems.Count > 0)
                {
                    System.Guid newResId = resCtrl.SelectedItems[0];
                    // An empty id leaves the previous resource in place.
                    if (newResId != System.Guid.Empty)
                    {
                        // The lookup result is cast with as, so an object of another type gives
                        // null.
                        res = broker.GetObjectById(newResId) as ResourceDataObject;
                    }
                }
            }
            // The given resource comes back unchanged when the dialog is cancelled or nothing was
            // selected.
            return res;
        }

        /// <summary>
        /// sets the collumn visibility for all cameo collumn
        /// </summary>
        /// <param name="maxCameos">maximum n of cameos</param>
        private void SetCameoColumnVisibility(int maxCameos)
        {
            // The loop always covers all five cameo columns; e.g. a maximum of 2 shows Cameo0 and
            // Cameo1 and hides Cameo2 to Cameo4, and 0 hides them all.
            for (int i = 0; i < 5; i++)
            {
                this.ultraGridAlarms.DisplayLayout.Bands[0].Columns[AlarmConfigCtrl.CAMEO + i.ToString()].Hidden = (i < maxCameos ? false : true);
            }
        }

        /// <summary>
        /// Updates the CellActivation state of the Blink column in grid based on global settings
        /// AdvancedStateDisplayMode 
        /// </summary>
        internal void UpdateBlinkColumnActivationState()
        {
            UltraGridColumn blinkColumn = this.ultraGridAlarms.DisplayLayout.Bands[0].Columns[AlarmConfigCtrl.BLINK];
            // The first SystemSettingsDataObject decides: only the BlinkingHierarchically mode
            // shows the Blink column and lets it be edited; any other mode hides and disables it.
            if (broker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>().AdvancedStateDisplayMode == AdvancedStateDisplayMode.BlinkingHierarchically)
            {
                blinkColumn.CellActivation = Activation.AllowEdit;
                blinkColumn.Hidden = false;
            }
            else
            {
                blinkColumn.CellActivation = Activation.Disabled;
                blinkColumn.Hidden = true;
            }
        }

        /// <summary>
        /// handles the "clear cell" button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btnClearCell_Click(object sender, System.EventArgs e)
        {
            // get current cell
            UltraGridCell cell = (sender == this.menuItemClearValue && this.gridContext != null) ? this.gridContext.Cell : this.ultraGridAlarms.ActiveCell;
            // gridContext is stored by BuildGridContextMenu. The menu item acts on the cell of the
            // last opened context menu, and the toolbar button acts on the active cell.
            if (null == cell)
            {
                // Nothing happens without a target cell.
                return;
            }
            AlarmGridItem item = GetGridItem(cell.Row);

            switch (cell.Column.Key)
            {
                // check if current cell is a cameo cell
                case AlarmConfigCtrl.CAMEO_0:
                case AlarmConfigCtrl.CAMEO_1:
                case AlarmConfigCtrl.CAMEO_2:
                case AlarmConfigCtrl.CAMEO_3:
                case AlarmConfigCtrl.CAMEO_4:
                    // Clearing a cameo cell passes null to the setting through AfterCellUpdate.
                    cell.Value = null;
                    break;

                case AlarmConfigCtrl.WAVFILE:
                    //remove audio file 
                    item.SetAudioFile(null);
                    cell.Value = null;
                    break;
            }
            // Called for the cleared cell whatever column it is in.
            UpdateCameoAppearance(cell);
        }

        /// <summary>
        /// handles the ressource manager button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btnManageResources_Click(object sender, System.EventArgs e)
        {
            // The resource control center runs on the shared broker; afterwards the button states
            // are updated.
            Ixdalin.Vms.Config.ResourcesListCtrl.ResourceController resCtrl = new Ixdalin.Vms.Config.ResourcesListCtrl.ResourceController();
            resCtrl.Init(broker);
            resCtrl.ShowResourceControlCenterDlg(this);
            this.UpdateButtonStates();
        }

        /// <summary>
        /// handles the global settings button
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void btnGlobalSettings_Click(object sender, System.EventArgs e)
        {
            // The toolbar button and the public OnGlobalSettings method share one path.
            OnGlobalSettings();
        }

        /// <summary>
        /// displays the global settings dialog
        /// </summary>
        public void OnGlobalSettings()
        {
            // The old maximum is read before the dialog runs, because the dialog edits the global
            // settings object in place.
            int maxCameos = dataProvider.GlobalSettings.AlarmMaxCameos;
            GlobalAlarmSettingsDlg dialog = new GlobalAlarmSettingsDlg(dataProvider.GlobalSettings);
            if (DialogResult.OK == dialog.ShowDialog(this))
            {
                // Nothing is rebuilt unless the maximum number of cameos changed.
                if (maxCameos != dataProvider.GlobalSettings.AlarmMaxCameos)
                {
                    // When the maximum shrinks, cameo settings above the new limit are cleared,
                    // e.g. going from 4 to 2 removes what was in Cameo2 and Cameo3.
                    if (maxCameos > dataProvider.GlobalSettings.AlarmMaxCameos)
                    {
                        dataProvider.ClearCameoSettingsUpToMaxCameos();
                    }
                    // Column visibility follows the new maximum, and the deactivate and activate
                    // calls end editing and rebuild and reselect the tree.
                    SetCameoColumnVisibility(dataProvider.GlobalSettings.AlarmMaxCameos);
                    OnDeActivate();
                    OnActivate(this);
                }
                this.UpdateButtonStates();
            }
        }
        #endregion


        #region IGridContextMenuBuilder Members
        /// <summary>
        /// builds context menu per this cell
        /// </summary>
        /// <param name="context">grid context</param>
        /// <returns>context menu that allows context actions on a cell</returns>
        public System.Windows.Forms.ContextMenu BuildGridContextMenu(GridContext context)
        {
            // store context for further use
            this.gridContext = context;

            // initially, disable clear action in context menu if item is not of type cameo or wave file type
            menuItemClearValue.Enabled = false;

            if (null != this.gridContext.Cell)
            {
                string columnKey = this.gridContext.Cell.Column.Key;
                switch (columnKey)
                {
                    case AlarmConfigCtrl.CAMEO_0:
                    case AlarmConfigCtrl.CAMEO_1:
                    case AlarmConfigCtrl.CAMEO_2:
                    case AlarmConfigCtrl.CAMEO_3:
                    case AlarmConfigCtrl.CAMEO_4:
                    case AlarmConfigCtrl.WAVFILE:
                        // Only cameo and sound cells can be cleared from the menu.
                        menuItemClearValue.Enabled = true;
                        break;
                }
            }
            // The same menu instance is returned on every call.
            return gridContextMenu;
        }
        #endregion


        #region IPerformanceItemUser Members
        /// <summary>defines all perfomrance conter this user need</summary>
        public IEnumerable<PerformanceItemInfo> Counters
        {
            get
            {
                // This key must match the one Initialize uses to fetch the stopwatch from the
                // provider.
                return new[] { 
                    new PerformanceItemInfo("ConfigClient|FillGrid|", typeof(IStopWatch))
                };
            }
        }


        /// <summary>initialize all perfomrance item this method requests with the given itemProvider.</summary>
        public void Initialize(IPerformanceItemProvider itemProvider)
        {
            // Replaces the default stopwatch with the provider's counter and tags it with this
            // assembly's module name.
            this.pcFillGridStopWatch = (IStopWatch)itemProvider["ConfigClient|FillGrid|"];
            this.pcFillGridStopWatch.SetAssembly(System.Reflection.Assembly.GetAssembly(this.GetType()).ManifestModule.Name);
        }

        #endregion

        private void OnUltraGridAlarmsBeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            var ultraGrid = sender as UltraGrid;
            if (ultraGrid == null || ultraGrid.ActiveCell == null)
            {
                return;
            }
            // The sound column never goes into edit mode (the key is compared ignoring case); a
            // sound can only be picked through the cell button.
            e.Cancel = string.Compare(ultraGrid.ActiveCell.Column.Key, WAVFILE, true) == 0;
        }

        private void OnFilterChanged(object sender, FilterChangedEventArgs e)
        {
            IFilter filter;
            // When TryGetFilter fails the filter is cleared, and FillGrid then adds every item.
            if(e.TryGetFilter(out filter))
            {
                currentFilter = filter;
            }
            else
            {
                currentFilter = null;
            }
            // The grid is refilled only while an event node is shown; ClearGrid empties it so
            // FillGrid's row-count check passes, and the caption it blanked is set again.
            if (currentNode != null)
            {
                ClearGrid();
                this.groupBox.Text = GetGroupBoxLabel(currentNodeTreeNode);
                FillGrid(currentNode);
                GridHelper.RefreshSortedColumns(ultraGridAlarms);
            }
        }

        public override void ConfigActivationFinished()
        {
            // Rebuilds the tree once configuration activation has finished.
            RebuildTree();
        }

        private void RebuildTree()
        {
            // The tree view is refilled only when the controller reports that it rebuilt the tree.
            if (eventTreeController.RebuildTree(broker, eventManager.DeviceTypes))
            {
                FillTreeView();
            }
        }

        public void HandleMessage(MapConfigurationChangedMessage message)
        {
            // Only a geo map reset causes a refresh; the tree is rebuilt and reselected, and the
            // grid is filled for the selected node if it is empty.
            if (message.IsGeoMapReset)
            {
                OnActivate(this);
                FillGrid(TreeHelper.GetSelectedNodeTag(this.ultraTreeAlarms) as EventNode);
            }
        }
    }
}
