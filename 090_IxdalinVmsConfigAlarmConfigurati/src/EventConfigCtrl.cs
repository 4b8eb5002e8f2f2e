/*
 * A configuration page that shows an event tree on the left and, for the selected node, a tab
 * control with a debounce editor and an event settings editor. Selecting a node picks, by node
 * type and by the node's device data object type, which tabs are shown and which child control
 * gets the node. OnLoad builds the data accessors, the tree controller and the toolbar buttons;
 * activation rebuilds the tree; toolbar clicks, filter changes and script editor notifications are
 * forwarded to the event settings control. Accept flushes both child controls, runs the event and
 * alarm updater on the shared broker and submits only when the server is reachable. With more than
 * 500 cameras, switching nodes while changes are pending forces a save first.
 */
using System;
using Ixdalin.HostApplication;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.Gui;
using Infragistics.Win.UltraWinTree;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
using Ixdalin.Vms.Shared.PowerViewer;
using Infragistics.Win.UltraWinDataSource;
using Res=Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.EventTree;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.EventsAlarms.DataAccessor;
using Ixdalin.Vms.Config.AlarmConfiguration.Events;
using Ixdalin.Vms.Config.CompoundEvents;
using Ixdalin.Vms.Config.ScriptEditor;
using Ixdalin.Vms.Filter;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    [VisibleInPowerViewer(false)]
    public class EventConfigCtrl : Ixdalin.Vms.Config.Core.ConfigurationControl
    {
        /// <summary>
        /// Full path of the last node whose data was shown. Both select handlers compare against
        /// it, so selecting the same node again neither prompts for a save nor reloads the editors.
        /// </summary>
        private string lastFullPath = string.Empty;
        private Ixdalin.Vms.Core.EventTree.BaseNode lastClickedTreeNode;
        private Ixdalin.Vms.Core.EventTree.EventTreeController eventTreeController;
        private BackgroundPicture backgroundPicture;
        private UltraTree ultraTreeEvents;
        private Splitter splitter1;
        private UltraDataSource eventSource;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Makes the missing-nodes information appear at most once per instance, although
        /// CheckForMissingEventTreeNodes runs on every activation.
        /// </summary>
        private bool isMissingEventTreeNodesMessageShown;
        private Ixdalin.Vms.Config.Core.Tool btnAddTool;
        private Ixdalin.Vms.Config.Core.Tool btnDeleteTool;
        private Ixdalin.Vms.Config.Core.Tool btnRenameTool;
        private Ixdalin.Vms.Config.Core.Tool btnEditTool;
        private Ixdalin.Vms.Config.Core.Tool btnScriptEditor;
        private Ixdalin.Vms.Config.Core.Tool btnCreateCompoundEvent;
        private UltraTabControl ultraTabControl1;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabPageControl ultraTabPageControl1;
        private UltraTabPageControl ultraTabPageControl3;
        private UltraGrid ultraGridEvents;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage2;
        private Panel backgroundPanel;
        /// <summary>
        /// These keys are assigned to the tabs in InitializeComponent, and SelectTab and
        /// SelectAllTab find tabs by comparing against them.
        /// </summary>
        private const string TabKeyDebounceSettings = "DebounceSettings";
        private const string TabKeyEventSettings = "EventSettings";
        private const string TabKeyOldEventGrid = "EventStateSettings";
        /// <summary>
        /// Static, so every instance of this page shares one broker, taken from
        /// ObjectRepositoryAccess.Latest when the type is initialized.
        /// </summary>
        private static ObjectBroker broker = ObjectRepositoryAccess.Latest;
        private UltraTabPageControl ultraTabPageControl4;
        private DebounceSettingsCtrl debounceSettingsCtrl1;
        private UltraTabPageControl ultraTabPageControl2;
        private EventsCtrl eventsCtrl1;
        /// <summary>
        /// The three accessors stay null until OnLoad. OnActivate and RebuildTree use
        /// dataObjectProvider and eventTreeController without a null check, so they depend on
        /// OnLoad having run.
        /// </summary>
        private EventDataObjectProvider dataObjectProvider = null;
        private EventDataAccessor eventsAccessor = null;
        private DebounceDataAccessor debounceAccessor = null;
        /// <summary>
        /// Recomputed on each activation from the camera count. While true,
        /// OnUltraTreeEventsBeforeSelect asks for a save before it switches nodes.
        /// </summary>
        private bool manyDevicesConfigured = false;
        private IEventManager eventManager;
        /// <summary>
        /// A count strictly above this value enables the forced save. For example, 501 cameras
        /// turns it on and 500 does not.
        /// </summary>
        private const int ForceSaveCameraCountThreshold = 500;
        /// <summary>
        /// Gets the full path of the selected tree node.
        /// </summary>
        public string SelectedNodeFullPath
        {
            // Other pages can read this path and reselect the same node in their own tree.
            // OnActivate does the reverse with AlarmConfigCtrl.
            get { return TreeHelper.GetSelectedNodeFullpath(this.ultraTreeEvents); }
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public EventConfigCtrl()
        {
            // This has to run first, because it creates backgroundPanel, the tab control and the
            // two child controls used below.
            this.InitializeComponent();

            // The picture fills backgroundPanel, which also holds the tab control. SelectTab hides
            // the tab control when no tab applies to the selected node.
            backgroundPicture = new BackgroundPicture(Res.Background_EventsTop, Res.Background_Left, Res.BACKGROUND_HELPTEXT_EVENTS);
            this.backgroundPanel.Controls.Add(backgroundPicture);
            this.backgroundPicture.Dock = DockStyle.Fill;

            TabHelper.Init(this.ultraTabControl1);

            // Init debounce tab
            this.debounceSettingsCtrl1.Init(FilterFactory, FilterTextBoxRecentList);
            // DataChanged from either child control marks the repository dirty through
            // OnSettingsDataChanged.
            this.debounceSettingsCtrl1.DataChanged += this.OnSettingsDataChanged;

            // Init event tab
            this.eventsCtrl1.Init(FilterFactory, FilterTextBoxRecentList);
            this.eventsCtrl1.DataChanged += this.OnSettingsDataChanged;
            // When the event settings editor changes tree data, the tree is refreshed. Its
            // enable-state changes set the toolbar buttons.
            this.eventsCtrl1.EventTreeDataChanged += this.OnEventSettingsTreeDataChanged;
            this.eventsCtrl1.EnableStateChanged += this.OnEventSettingsEnableStateChanged;

            // Passing an empty key hides the tab control until a node is selected.
            this.SelectTab(string.Empty, string.Empty);

            // Init filtering of events
            this.FilterTextBox.Enabled = true;
            this.FilterTextBox.NullText = Res.SearchForEvents;
            this.FilterTextBox.FilterChanged += this.OnFilterChanged;
            this.FilterTextBox.ResetSize();

            // enable security
            Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.AreaServiceAccessor.SetArea(Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventConfig
                , this.FilterTextBox);
            // Permission areas: EventConfig covers the filter box and EventGridConfig covers the
            // whole page.
            Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.AreaServiceAccessor.SetArea(Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventGridConfig
                , this);
        }

        /// <summary>
        /// Maps the editor's selection state onto the toolbar. Add needs only a selection, Delete
        /// needs a deletable item, Edit needs a compound event and Rename needs a renameable item.
        /// For example, a selected compound event that cannot be deleted enables Add and Edit but
        /// not Delete. The buttons are created in OnLoad.
        /// </summary>
        private void OnEventSettingsEnableStateChanged(object sender, EnableStateArgs e)
        {
            this.btnAddTool.Enabled = e.IsItemSelected;
            this.btnDeleteTool.Enabled = e.IsItemSelected && e.IsDeletable;
            this.btnEditTool.Enabled = e.IsItemSelected && e.IsCompoundEvent;
            this.btnRenameTool.Enabled = e.IsItemSelected && e.IsRenameable;
        }

        private void OnEventSettingsTreeDataChanged(object sender, EventArgs e)
        {
            this.eventTreeController.Update();
        }

        private void OnSettingsDataChanged(object sender, EventArgs e)
        {
            this.SetRepositoryDirty();
        }

        /// <summary>
        /// Disposes the EventConfigCtrl.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer component container; the base class handles the rest.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Method is generated.")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventConfigCtrl));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Level1", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ObjTree", -1, null, 2089701454, 0, 0);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Alarm", -1, null, 2089701455, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ScriptSchedule", -1, null, 2089701456, 1, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Script", -1, null, 2089701456, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Log", -1, null, 2089701457, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NetAddr", -1, null, 2089701458, 0, 0);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup1 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("CamTree", 2089701454);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup2 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Alarm", 2089701455);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup3 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Script", 2089701456);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup4 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("Log", 2089701457);
            Infragistics.Win.UltraWinGrid.UltraGridGroup ultraGridGroup5 = new Infragistics.Win.UltraWinGrid.UltraGridGroup("NetAddr", 2089701458);
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance cellAppearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new UltraDataColumn("ObjTree");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new UltraDataColumn("Alarm");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new UltraDataColumn("ScriptSchedule");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new UltraDataColumn("Script");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new UltraDataColumn("Log");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new UltraDataColumn("NetAddr");
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.debounceSettingsCtrl1 = new DebounceSettingsCtrl();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.eventsCtrl1 = new EventsCtrl();
            this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraGridEvents = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.eventSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
            this.ultraTreeEvents = new Infragistics.Win.UltraWinTree.UltraTree();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.ultraTabSharedControlsPage2 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.backgroundPanel = new System.Windows.Forms.Panel();
            this.ConfigurationControl_Fill_Panel.SuspendLayout();
            this.ultraTabPageControl4.SuspendLayout();
            this.ultraTabPageControl2.SuspendLayout();
            this.ultraTabPageControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridEvents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeEvents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
            this.ultraTabControl1.SuspendLayout();
            this.backgroundPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // fillPanel
            // 
            resources.ApplyResources(this.ConfigurationControl_Fill_Panel, "ConfigurationControl_Fill_Panel");
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.backgroundPanel);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.splitter1);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.ultraTreeEvents);
            // 
            // ultraTabPageControl4
            // 
            this.ultraTabPageControl4.Controls.Add(this.debounceSettingsCtrl1);
            resources.ApplyResources(this.ultraTabPageControl4, "ultraTabPageControl4");
            this.ultraTabPageControl4.Name = "ultraTabPageControl4";
            // 
            // debounceSettingsCtrl1
            // 
            resources.ApplyResources(this.debounceSettingsCtrl1, "debounceSettingsCtrl1");
            this.debounceSettingsCtrl1.Name = "debounceSettingsCtrl1";
            // 
            // ultraTabPageControl2
            // 
            this.ultraTabPageControl2.Controls.Add(this.eventsCtrl1);
            resources.ApplyResources(this.ultraTabPageControl2, "ultraTabPageControl2");
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            // 
            // eventsCtrl1
            // 
            resources.ApplyResources(this.eventsCtrl1, "eventsCtrl1");
            this.eventsCtrl1.Name = "eventsCtrl1";
            // 
            // ultraTabPageControl3
            // 
            this.ultraTabPageControl3.Controls.Add(this.ultraGridEvents);
            resources.ApplyResources(this.ultraTabPageControl3, "ultraTabPageControl3");
            this.ultraTabPageControl3.Name = "ultraTabPageControl3";
            // 
            // ultraGridEvents
            // 
            this.ultraGridEvents.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ultraGridEvents.DataSource = this.eventSource;
            appearance2.BackColor = System.Drawing.Color.White;
            appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            this.ultraGridEvents.DisplayLayout.Appearance = appearance2;
            this.ultraGridEvents.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            ultraGridColumn1.CellAppearance = appearance3;
            ultraGridColumn1.Header.Caption = resources.GetString("resource.Caption");
            ultraGridColumn1.Header.Tag = "Device";
            ultraGridColumn1.Width = 134;
            ultraGridColumn8.Header.Caption = resources.GetString("resource.Caption1");
            ultraGridColumn8.Header.Tag = "Alarm Schedule";
            ultraGridColumn8.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn8.Width = 129;
            ultraGridColumn9.Header.Caption = resources.GetString("resource.Caption2");
            ultraGridColumn9.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn9.Width = 130;
            ultraGridColumn10.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn10.Width = 130;
            ultraGridColumn11.Header.Caption = resources.GetString("resource.Caption3");
            ultraGridColumn11.Header.Tag = "Log Schedule";
            ultraGridColumn11.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            ultraGridColumn11.Width = 123;
            ultraGridColumn12.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn12.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn12.Header.Caption = resources.GetString("resource.Caption4");
            ultraGridColumn12.Width = 309;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12});
            ultraGridGroup1.Header.Caption = resources.GetString("resource.Caption5");
            ultraGridGroup1.Key = "CamTree";
            ultraGridGroup2.Header.Caption = resources.GetString("resource.Caption6");
            ultraGridGroup2.Header.VisiblePosition = 2;
            ultraGridGroup2.Key = "Alarm";
            ultraGridGroup3.Header.VisiblePosition = 4;
            ultraGridGroup3.Key = "Script";
            ultraGridGroup4.Key = "Log";
            ultraGridGroup5.Header.VisiblePosition = 1;
            ultraGridGroup5.Key = "NetAddr";
            ultraGridBand1.Groups.AddRange(new Infragistics.Win.UltraWinGrid.UltraGridGroup[] {
            ultraGridGroup1,
            ultraGridGroup2,
            ultraGridGroup3,
            ultraGridGroup4,
            ultraGridGroup5});
            ultraGridBand1.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            resources.ApplyResources(ultraGridBand1, "ultraGridBand1");
            this.ultraGridEvents.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGridEvents.DisplayLayout.InterBandSpacing = 10;
            this.ultraGridEvents.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.ultraGridEvents.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.WithinBand;
            this.ultraGridEvents.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this.ultraGridEvents.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            appearance4.BackColor = System.Drawing.Color.Transparent;
            this.ultraGridEvents.DisplayLayout.Override.CardAreaAppearance = appearance4;
            appearance5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))));
            appearance5.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance5.ForeColor = System.Drawing.Color.Black;
            appearance5.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            this.ultraGridEvents.DisplayLayout.Override.HeaderAppearance = appearance5;
            this.ultraGridEvents.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            cellAppearance2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            this.ultraGridEvents.DisplayLayout.Override.RowAppearance = cellAppearance2;
            appearance6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))));
            appearance6.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            appearance6.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.ultraGridEvents.DisplayLayout.Override.RowSelectorAppearance = appearance6;
            this.ultraGridEvents.DisplayLayout.Override.RowSelectorWidth = 12;
            this.ultraGridEvents.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Sychronized;
            this.ultraGridEvents.DisplayLayout.Override.RowSpacingBefore = 2;
            this.ultraGridEvents.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridEvents.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridEvents.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ultraGridEvents.DisplayLayout.RowConnectorColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(167)))), ((int)(((byte)(191)))));
            this.ultraGridEvents.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.Solid;
            this.ultraGridEvents.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            resources.ApplyResources(this.ultraGridEvents, "ultraGridEvents");
            this.ultraGridEvents.Name = "ultraGridEvents";
            ultraDataColumn2.DataType = typeof(System.Guid);
            ultraDataColumn3.DataType = typeof(System.Guid);
            ultraDataColumn4.DataType = typeof(System.Guid);
            ultraDataColumn5.DataType = typeof(System.Guid);
            ultraDataColumn6.DefaultValue = "";
            ultraDataColumn6.ReadOnly = Infragistics.Win.DefaultableBoolean.True;
            this.eventSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5,
            ultraDataColumn6});
            this.eventSource.Band.Key = "Level1";
            // 
            // ultraTreeEvents
            // 
            resources.ApplyResources(this.ultraTreeEvents, "ultraTreeEvents");
            this.ultraTreeEvents.HideSelection = false;
            this.ultraTreeEvents.LeftImagesSize = new System.Drawing.Size(24, 24);
            this.ultraTreeEvents.Name = "ultraTreeEvents";
            this.ultraTreeEvents.AfterSelect += this.OnUltraTreeEventsAfterSelect;
            this.ultraTreeEvents.BeforeSelect += this.OnUltraTreeEventsBeforeSelect;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // ultraTabSharedControlsPage2
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage2, "ultraTabSharedControlsPage2");
            this.ultraTabSharedControlsPage2.Name = "ultraTabSharedControlsPage2";
            // 
            // ultraTabControl1
            // 
            resources.ApplyResources(this.ultraTabControl1, "ultraTabControl1");
            this.ultraTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl1.Controls.Add(this.ultraTabPageControl3);
            this.ultraTabControl1.Controls.Add(this.ultraTabPageControl4);
            this.ultraTabControl1.Controls.Add(this.ultraTabPageControl2);
            this.ultraTabControl1.Name = "ultraTabControl1";
            this.ultraTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage2;
            ultraTab1.Key = TabKeyDebounceSettings;
            ultraTab1.TabPage = this.ultraTabPageControl4;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            ultraTab2.Key = TabKeyEventSettings;
            ultraTab2.TabPage = this.ultraTabPageControl2;
            resources.ApplyResources(ultraTab2, "ultraTab2");
            ultraTab2.ForceApplyResources = "";
            ultraTab3.Key = TabKeyOldEventGrid;
            ultraTab3.TabPage = this.ultraTabPageControl3;
            resources.ApplyResources(ultraTab3, "ultraTab3");
            ultraTab3.ForceApplyResources = "";
            this.ultraTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3});
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // ultraTabPageControl1
            // 
            resources.ApplyResources(this.ultraTabPageControl1, "ultraTabPageControl1");
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            // 
            // backgroundPanel
            // 
            this.backgroundPanel.Controls.Add(this.ultraTabControl1);
            resources.ApplyResources(this.backgroundPanel, "backgroundPanel");
            this.backgroundPanel.Name = "backgroundPanel";
            // 
            // EventConfigCtrl
            // 
            this.Name = "EventConfigCtrl";
            resources.ApplyResources(this, "$this");
            this.ConfigurationControl_Fill_Panel.ResumeLayout(false);
            this.ultraTabPageControl4.ResumeLayout(false);
            this.ultraTabPageControl2.ResumeLayout(false);
            this.ultraTabPageControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridEvents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.eventSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeEvents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
            this.ultraTabControl1.ResumeLayout(false);
            this.backgroundPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Is called when the control is initially shown.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // One provider does double duty: it is passed as both constructor arguments of
            // EventDataAccessor and is also shared with the debounce accessor. Both editors
            // therefore read from the same broker-backed source.
            this.dataObjectProvider = new EventDataObjectProvider(broker, new ObjectRepository.Vms.Events.EventDataObjectFilter(broker));
            this.eventsAccessor = new EventDataAccessor(this.dataObjectProvider, this.dataObjectProvider);
            this.debounceAccessor = new DebounceDataAccessor(this.dataObjectProvider);

            this.debounceSettingsCtrl1.DataAccessor = this.debounceAccessor;
            this.eventsCtrl1.DataAccessor = this.eventsAccessor;
            // The same events accessor serves the event settings and the event-state-on-map data
            // of the events control.
            this.eventsCtrl1.EventStateOnMapDataAccessor = this.eventsAccessor;

            // Resolved through the IoC provider. Its DeviceTypes seed the tree controller here and
            // are passed again on every RebuildTree.
            this.eventManager = Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<IEventManager>();

            this.eventTreeController = new EventTreeController(
                this.ultraTreeEvents, broker,
                new EventsChildrenFilter(),
                new EventTreeImageProvider(),
                this.eventManager.DeviceTypes);

            // The IsFirstInGroup flags split the toolbar into the groups [Delete, Rename], [Add],
            // [Create compound event, Edit] and [Script editor]. Only the first three buttons are
            // bound to the EventGridConfig permission area.
            this.btnDeleteTool = this.AddToolbarButton(Res.TOOLTIP_BTN_DELETE_GRIDLINE, Res.Delete_24,
                new EventHandler(this.ToolDeleteGridLine), Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventGridConfig);
            this.btnDeleteTool.IsFirstInGroup = true;

            // The Del key triggers the same handler as the Delete button.
            this.btnDeleteTool.Shortcut = Shortcut.Del;

            this.btnRenameTool = this.AddToolbarButton(Res.TOOLTIP_BTN_RENAME_GRIDLINE, Res.Rename_24,
                new EventHandler(this.ToolRenameGridLine), Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventGridConfig);
            this.btnAddTool = this.AddToolbarButton(Res.TOOLTIP_BTN_ADD_GRIDLINE, Res.DuplicateEvent_24,
                new EventHandler(this.ToolAddGridLine), Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventGridConfig);
            this.btnAddTool.IsFirstInGroup = true;
            this.btnCreateCompoundEvent = this.AddToolbarButton(Res.TOOLTIP_BTN_CREATE_COMPOUND_EVENT, Res.CreateCompoundEvent_24,
                new EventHandler(this.OnBtnCreateCompountEventClick));
            this.btnCreateCompoundEvent.IsFirstInGroup = true;

            this.btnEditTool = this.AddToolbarButton(Res.TOOLTIP_BTN_EDIT_GRIDLINE, Res.Edit_24,
                new EventHandler(this.ToolEditGridLine));

            this.btnScriptEditor = this.AddToolbarButton(Res.TOOLTIP_BTN_SCRIPTEDITOR, Res.ScriptEditor_24, new EventHandler(this.OnBtnScriptEditorClick));
            this.btnScriptEditor.IsFirstInGroup = true;

            // Needs eventTreeController, so it must come after the controller is built.
            this.FillTreeView();
        }

        /// <summary>
        /// Is called when the controls Title property is required.
        /// </summary>
        protected override string Title
        {
            get
            {
                return Res.IDS_TITLEEVENTS;
            }
        }

        /// <summary>
        /// Is called when the controls ActiveIcon property is required.
        /// </summary>
        protected override Bitmap ActiveBitmap
        {
            get
            {
                return Res.MainEvents_40;
            }
        }

        /// <summary>
        /// Is called when the controls InactiveIcon property is required.
        /// </summary>
        protected override Bitmap InactiveBitmap
        {
            get
            {
                return Res.MainEvents_40_i;
            }
        }

        protected override Guid HelpId => new Guid("{5394C93B-2B19-4D31-99E8-4CDDD53AA31E}");

        protected override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            base.OnAppearanceChanged(appearance);
            // The splitter colour follows the host appearance entry rather than the designer
            // value.
            this.splitter1.BackColor = appearance["ConfigClientSplitterColor"];
        }

        /// <summary>
        /// The four grid-line toolbar handlers pass sender and args unchanged to the events
        /// control, which holds the actual logic.
        /// </summary>
        private void ToolAddGridLine(object sender, EventArgs e)
        {
            this.eventsCtrl1.ToolAddGridLine(sender, e);
        }

        private void ToolDeleteGridLine(object sender, EventArgs e)
        {
            this.eventsCtrl1.ToolDeleteGridLine(sender, e);
        }

        private void ToolRenameGridLine(object sender, EventArgs e)
        {
            this.eventsCtrl1.ToolRenameGridLine(sender, e);
        }

        private void ToolEditGridLine(object sender, EventArgs e)
        {
            this.eventsCtrl1.ToolEditGridLine(sender, e);
        }

        /// <summary>
        /// Accept button was pressed, set data to config.
        /// </summary>
        protected override void OnAccept()
        {
            // The toolbar Accept keeps the current view. The node-switch path in
            // OnUltraTreeEventsBeforeSelect passes false instead.
            OnAccept(true);
        }

        private void OnAccept(bool currentViewStaysVisible)
        {
            // Order matters: the child controls flush their pending edits, the view models are
            // accepted, and only then does the updater derive event and alarm settings from the
            // broker.
            this.debounceSettingsCtrl1.BeforeAccept();
            this.eventsCtrl1.BeforeAccept();

            this.AcceptChangesOfViewModels();

            ObjectRepository.Vms.Events.EventAndAlarmUpdater.UpdateEventAndAlarmSettings(broker);

            // When the server is unreachable, nothing is submitted and the repository stays dirty.
            // AfterAccept still runs in both cases.
            if (IsServerAvailable())
            {
                this.SubmitRepository();
                this.SetRepositoryClean();
            }
            this.debounceSettingsCtrl1.AfterAccept(currentViewStaysVisible);
            this.eventsCtrl1.AfterAccept(currentViewStaysVisible);
        }

        /// <summary>
        /// Is called before another tab is activated.
        /// </summary>
        protected override void OnDeActivate()
        {
            // Undoes the static ScriptEditorStarter subscriptions made in OnActivate. Pairing them
            // keeps handlers from piling up across activations and stops notifications while the
            // page is inactive.
            GridHelper.EndEditing(this.ultraGridEvents);
            this.eventsCtrl1.OnEndEditMode();
            Ixdalin.Vms.Config.ScriptEditor.ScriptEditorStarter.StartEditing -= this.ScriptEditorStarterStartEditing;
            Ixdalin.Vms.Config.ScriptEditor.ScriptEditorStarter.EndEditing -= this.ScriptEditorStarterEndEditing;
        }

        /// <summary>
        /// cancel button was pressed, ignore all changes made.
        /// </summary>
        protected override void OnCancel()
        {
            // Editing ends before the repository and view models are rolled back, so no cell is
            // still in edit mode during the rollback. Then each child control resets itself.
            GridHelper.EndEditing(this.ultraGridEvents);
            this.eventsCtrl1.OnEndEditMode();
            this.RejectRepository();

            this.RejectChangesOfViewModels();
            this.debounceSettingsCtrl1.Cancel();
            this.eventsCtrl1.Cancel();
        }

        /// <summary>
        /// Is called when this tab is selected.
        /// </summary>
        /// <param name="lastActiveTab">last activated tab page</param>
        protected override void OnActivate(Ixdalin.Vms.Config.Core.ConfigurationControl lastActiveTab)
        {
            // The tree is rebuilt before the carried-over selection, so the path from the alarm
            // page resolves against current nodes.
            this.RebuildTree();
            Ixdalin.Vms.Config.ScriptEditor.ScriptEditorStarter.StartEditing += this.ScriptEditorStarterStartEditing;
            Ixdalin.Vms.Config.ScriptEditor.ScriptEditorStarter.EndEditing += this.ScriptEditorStarterEndEditing;

            // Only when the previous page is the alarm page is its selected node reselected here,
            // by full path.
            AlarmConfigCtrl alarmConfigCtrl = lastActiveTab as AlarmConfigCtrl;
            if (alarmConfigCtrl != null)
            {
                TreeHelper.SelectNode(ultraTreeEvents, alarmConfigCtrl.SelectedNodeFullPath);
            }

            this.debounceSettingsCtrl1.OnActivate();
            this.eventsCtrl1.OnActivate();

            // For example, 501 cameras sets the flag and 500 clears it.
            this.manyDevicesConfigured = (this.dataObjectProvider.GetCameraCount() > ForceSaveCameraCountThreshold);
            this.CheckForMissingEventTreeNodes();
        }
        private void CheckForMissingEventTreeNodes()
        {
            // Information only, once per instance, whenever the tree controller reports event
            // nodes it could not place.
            if (!this.isMissingEventTreeNodesMessageShown && this.eventTreeController.HasMissingEventNodes())
            {
                GuiHost.MessageBox.ShowInformation(Res.MissingEventsPageEventTreeNodes);
                this.isMissingEventTreeNodesMessageShown = true;
            }
        }

        /// <summary>
        /// Asks for data to be saved.
        /// </summary>
        /// <returns>true unless the user chooses to cancel the action.</returns>
        public override bool RequestSaveData()
        {
            // Ends event editing so pending cell input is part of what the base class asks to
            // save.
            this.eventsCtrl1.OnEndEditMode();
            return this.AskAndSaveOrCancel();
        }

        private void FillTreeView()
        {
            this.eventTreeController.Update();
            // Expands only the first root node, and only if the tree has any nodes.
            if (this.ultraTreeEvents.Nodes.Count > 0)
            {
                this.ultraTreeEvents.Nodes[0].Expanded = true;
            }
        }

        /// <summary>
        /// Is called when a new tree node is about to be selected.
        /// </summary>
        private void OnUltraTreeEventsBeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            // Only a real switch to a different path is checked. With many devices and Accept
            // enabled, Cancel vetoes the selection, and OK saves through OnAccept(false) before
            // the new node loads.
            if ((e.NewSelections.Count >= 1) && (this.lastFullPath != e.NewSelections[0].FullPath))
            {
                if (this.manyDevicesConfigured && this.AcceptTool.Enabled)
                {
                    DialogResult result = GuiHost.MessageBox.ShowExclamationOKCancel(Res.ChangingNodeRequiresSave);
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        this.OnAccept(false);
                    }
                }
            }
        }

        /// <summary>
        /// Is called when a new tree node was just selected.
        /// </summary>
        private void OnUltraTreeEventsAfterSelect(object sender, SelectEventArgs e)
        {
            // Empty or multiple selections are ignored entirely and leave the stored node
            // unchanged.
            if (e.NewSelections.Count != 1) return;

            // The node reference is refreshed even for the same path; the early return below only
            // skips reloading the editors.
            this.lastClickedTreeNode = (BaseNode) e.NewSelections[0].Tag;

            if (this.lastFullPath == e.NewSelections[0].FullPath) return;
            this.lastFullPath = e.NewSelections[0].FullPath;

            this.ultraTabPageControl3.Text = this.GetEventStatesTabLabel(e.NewSelections[0]);

            // Nodes that can store event settings always feed the events control, cast to
            // EventNode, so this branch relies on each such node being an EventNode. State value
            // nodes and user-group or system events show only the event settings tab, while other
            // events show all tabs and also feed the debounce editor.
            if (this.lastClickedTreeNode.CanStoreEventSettings)
            {
                if (!(this.lastClickedTreeNode is StateValueNode))
                {
                    EventNode eventNode = (EventNode)this.lastClickedTreeNode;
                    // Type.GetType returns null for a name it cannot resolve. Both comparisons are
                    // then false, and the node is treated as an ordinary device event.
                    Type treeNodeEventType = Type.GetType(eventNode.EventTypeDO.DeviceDataObject);
                    bool isTreeNodeUserGroupOrSystemEvent =
                        treeNodeEventType == typeof(UserGroupBaseDataObject) ||
                        treeNodeEventType == typeof(SystemEventDeviceDataObject);

                    if (isTreeNodeUserGroupOrSystemEvent)
                    {
                        this.SelectTab(TabKeyEventSettings, this.lastClickedTreeNode.DisplayName);
                    }
                    else
                    {
                        this.SelectAllTab(this.lastClickedTreeNode.DisplayName);
                        this.debounceSettingsCtrl1.OnShowData((EventNode)this.lastClickedTreeNode);
                    }
                }
                else
                {
                    this.SelectTab(TabKeyEventSettings, this.lastClickedTreeNode.DisplayName);
                }
                this.eventsCtrl1.OnShowData((EventNode)this.lastClickedTreeNode);
            }
            else if (this.lastClickedTreeNode is StateEventNode)
            {
                StateEventNode node = (StateEventNode)this.lastClickedTreeNode;
                Type treeNodeEventType = Type.GetType(node.EventTypeDO.DeviceDataObject);
                bool isTreeNodeCompoundEvent =
                    treeNodeEventType == typeof(CompoundDeviceDataObject);

                if (!isTreeNodeCompoundEvent)
                {
                    this.SelectTab(TabKeyDebounceSettings, this.lastClickedTreeNode.DisplayName);
                    this.debounceSettingsCtrl1.OnShowData((StateEventNode)this.lastClickedTreeNode);
                }
                else
                {
                    this.SelectTab(string.Empty, string.Empty);
                }
            }
            else
            {
                // Any other node, such as a grouping node, hides the tab control.
                this.SelectTab(string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Builds the label from the node and its parent. A node "Motion" under "Camera 1" gives
        /// "Camera 1 - Motion", and a root node gives its own text.
        /// </summary>
        private string GetEventStatesTabLabel(UltraTreeNode selectedNode)
        {
            if (selectedNode.Parent == null)
            {
                return selectedNode.Text;
            }
            else
            {
                return string.Format("{0} - {1}", selectedNode.Parent.Text, selectedNode.Text);
            }
        }

        /// <summary>
        /// Shows all tabs except the old event grid and activates the event settings tab.
        /// </summary>
        /// <param name="displayName">Name of the selected event, used in the tab titles.</param>
        private void SelectAllTab(string displayName)
        {
            this.ultraTabControl1.Visible = true;
            // Active and selected tabs are cleared first so the loop can set the event settings
            // tab as the only active one.
            this.ultraTabControl1.ActiveTab = null;
            this.ultraTabControl1.SelectedTab = null;

            foreach (UltraTab tab in ultraTabControl1.Tabs)
            {
                if (TabKeyDebounceSettings.Equals(tab.Key))
                {
                    tab.Text = string.Format(Res.TabTitleDebouncing, displayName);
                }
                else if (TabKeyEventSettings.Equals(tab.Key))
                {
                    tab.Text = string.Format(Res.TabTitleEventState, displayName);
                }

                // Every tab is made visible before the old grid tab is hidden again, so the result
                // is debounce plus event settings, with event settings active.
                tab.Visible = true;
                if (TabKeyEventSettings.Equals(tab.Key))
                {
                    tab.Active = true;
                    this.ultraTabControl1.ActiveTab = tab;
                    this.ultraTabControl1.SelectedTab = tab;
                }

                if (TabKeyOldEventGrid.Equals(tab.Key))
                {
                    tab.Visible = false;
                }
            }
        }

        private void SelectTab(string key, string displayName)
        {
            // A null or empty key hides the whole tab control and leaves the tab titles untouched.
            if (string.IsNullOrEmpty(key))
            {
                this.ultraTabControl1.Visible = false;
                return;
            }

            this.ultraTabControl1.Visible = true;
            this.ultraTabControl1.ActiveTab = null;
            this.ultraTabControl1.SelectedTab = null;

            // Both titles are refreshed on each call, but only the tab whose key matches stays
            // visible and active. For example, the debounce key shows debounce alone and hides
            // event settings and the old grid. A key that matches no tab leaves the control
            // visible with no tabs shown.
            foreach(UltraTab tab in ultraTabControl1.Tabs)
            {
                if (TabKeyDebounceSettings.Equals(tab.Key))
                {
                    tab.Text = string.Format(Res.TabTitleDebouncing, displayName);
                }
                else if (TabKeyEventSettings.Equals(tab.Key))
                {
                    tab.Text = string.Format(Res.TabTitleEventState, displayName);
                }

                if (tab.Key.Equals(key))
                {
                    tab.Visible = true;
                    tab.Active = true;
                    this.ultraTabControl1.ActiveTab = tab;
                    this.ultraTabControl1.SelectedTab = tab;
                }
                else
                {
                    tab.Visible = false;
                }
            }
        }

        private void OnBtnCreateCompountEventClick(object sender, EventArgs e)
        {
            // Editing ends before the modal dialog opens. The new compound device object is added
            // only when the dialog returns OK, and the using block disposes the dialog.
            this.eventsCtrl1.OnEndEditMode();
            using (CreateCompoundEventDlg dialog = new CreateCompoundEventDlg(
                        null, null, FilterFactory, FilterTextBoxRecentList))
            {
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    this.eventsCtrl1.OnAddCompoundEvent(dialog.NewCompoundEventDeviceDo);
                }
                dialog.Close();
            }
            GC.Collect();
        }

        private void OnBtnScriptEditorClick(object sender, EventArgs e)
        {
            // Opens the script editor on the shared broker with this page as the owner.
            ScriptEditorStarter.ShowScriptEditor(broker, this);
        }

        private void ScriptEditorStarterEndEditing(object sender, EventArgs e)
        {
            // These two handlers receive calls only between OnActivate and OnDeActivate. The end
            // of script editing syncs scriptlets into the events control, and the start of script
            // editing ends the events control's edit mode.
            this.eventsCtrl1.OnSyncScriptlets();
        }

        private void ScriptEditorStarterStartEditing(object sender, EventArgs e)
        {
            this.eventsCtrl1.OnEndEditMode();
        }

        void OnFilterChanged(object sender, FilterChangedEventArgs e)
        {
            // The filter box text is applied by the events control, not by the tree.
            this.eventsCtrl1.OnFilterChanged(e);
        }

        internal void ReloadEventStateOnMapModel()
        {
            // Lets other pages in the assembly ask the events control to reload its
            // event-state-on-map data.
            this.eventsCtrl1.ReloadEventStateOnMapModel();
        }

        public override void ConfigActivationFinished()
        {
            // Runs after a configuration activation so the tree reflects changed devices.
            this.RebuildTree();
        }

        /// <summary>
        /// Uses the EventTreeController to check if the tree page needs an update (RebuildTree) and if so, rebuilds it and refills it.
        /// </summary>
        private void RebuildTree()
        {
            // The controller reports whether a rebuild was needed. Only then is the tree refilled
            // and the first root expanded again.
            if (this.eventTreeController.RebuildTree(broker, this.eventManager.DeviceTypes))
            {
                this.FillTreeView();
            }
        }
    }
}
