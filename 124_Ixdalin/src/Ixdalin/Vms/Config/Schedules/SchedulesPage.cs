/*
 * Builds the schedule configuration page: recording schedules and task schedules are listed in two
 * trees on the left, and an editor for the selected schedule is shown on the right. Each tree's
 * AfterSelect handler clears the other tree's selection, stores the chosen node in lastNode and
 * switches which top panel and editor are visible. Task schedules can be added, deleted and
 * renamed, while recording schedules can only be renamed. All edits go into ObjectBroker, are
 * submitted or rejected on accept or cancel, and then OnActivate reloads the trees and uses
 * lastNode to restore the selection. The constructor's call order matters, because
 * InitializeComponent creates the panels and menus that the later steps fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.Core.ServerInformation;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Shared.PowerViewer;
using Ixdalin.Vms.Shared.ScheduleManager;
using Ixdalin.Vms.Shared.ScheduleManager.GUI;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Vms;
using Appearance = Ixdalin.HostApplication.Api.Appearance;
using DataObject = ObjectRepository.DataObject;
using Tool = Ixdalin.Vms.Config.Core.Tool;

namespace Ixdalin.Vms.Config.Schedules
{
    [VisibleInPowerViewer(false)]
    public class SchedulesPage : ConfigurationControl
    {
        /// <summary>
        /// IsScheduleNameValid rejects a trimmed name longer than this with a message, so names of
        /// up to 64 characters are accepted.
        /// </summary>
        private const int MaxScheduleNameLenght = 64;
        /// <summary>
        /// Handed to both top panels when CreateControls builds them.
        /// </summary>
        private readonly IServerInformationClient serverInformationClient;
        private ILog logger;

        private Tool btnRenameTool;
        private MenuItem contextMenuItemAdd;
        private MenuItem contextMenuItemDelete;
        private MenuItem contextMenuItemRename;
        private MenuItem contextMenuItemRenameRecording;
        /// <summary>
        /// The node selected most recently in either tree, and its Tag tells which kind of schedule
        /// is being edited. The AfterSelect handlers set it, as does the fallback in LoadTree, and
        /// SetLastNode clears it when its schedule is no longer in the tree.
        /// </summary>
        private UltraTreeNode lastNode;
        private Panel panelLeft;
        private Splitter splitter1;
        private Panel panelRight;
        private Panel panelPatternType;
        private Panel panelScheduleConfig;
        private UltraButton addTaskSchedule;
        private UltraButton deleteTaskSchedule;
        private UltraGroupBox labelRecordingSchedules;
        private UltraGroupBox labelTaskSchedules;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        /// <summary>
        /// Only a rename entry is added to this menu, while the task menu gets add, delete and
        /// rename.
        /// </summary>
        private ContextMenu recordingScheduleMenu;
        private ContextMenu taskScheduleMenu;
        private UltraTree recordingScheduleTree;
        private UltraTree taskScheduleTree;
        private ScheduleTabCtrl taskScheduleTabCtrl;
        private ScheduleTabCtrl recordingScheduleTabCtrl;
        private RecordingScheduleTopPanel recordingScheduleTopPanel;
        private TaskScheduleTopPanel taskScheduleTopPanel;
        private RecurringControl recurringControl;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Returns null when nothing has been selected yet or when the node's Tag is not a
        /// ScheduleDataObject.
        /// </summary>
        private ScheduleDataObject LastSelectedSchedule
        {
            get
            {
                if (lastNode == null)
                {
                    return null;
                }
                return lastNode.Tag as ScheduleDataObject;
            }
        }

        /// <summary>
        /// Must run after InitializeComponent, because it adds its controls to panels that method
        /// creates. The two top panels share panelPatternType and the three editors share
        /// panelScheduleConfig. Because they are all docked to fill, only their Visible flags
        /// decide which one is seen.
        /// </summary>
        private void CreateControls()
        {
            recordingScheduleTopPanel = new RecordingScheduleTopPanel(serverInformationClient);
            taskScheduleTopPanel = new TaskScheduleTopPanel(serverInformationClient);
            panelPatternType.Controls.Add(recordingScheduleTopPanel);
            panelPatternType.Controls.Add(taskScheduleTopPanel);
            recurringControl = new RecurringControl();
            taskScheduleTabCtrl = new ScheduleTabCtrl(AreasEnum.TaskScheduleTable);
            recordingScheduleTabCtrl = new ScheduleTabCtrl(AreasEnum.RecordingScheduleTable);
            // Removes anything already in the panel, so it holds exactly the three editors added
            // next.
            panelScheduleConfig.Controls.Clear();
            panelScheduleConfig.Controls.Add(recurringControl);
            panelScheduleConfig.Controls.Add(taskScheduleTabCtrl);
            panelScheduleConfig.Controls.Add(recordingScheduleTabCtrl);
            // Only the task top panel's mode switch and the recording table's edits are wired
            // here. Tree events are hooked up in InitializeComponent.
            taskScheduleTopPanel.ModeChanged += OnModeChangedEvent;
            recordingScheduleTabCtrl.SelectionChanged += OnSelectionChanged;
        }

        public SchedulesPage(IServerInformationClient serverInformationClient)
        {
            this.serverInformationClient = serverInformationClient;

            InitializeComponent();
            CreateControls();
            InitContextMenu();

            // Init calls UpdateButtonStates, which sets Enabled on the context menu items, so
            // InitContextMenu has to create them first.
            Init();
            taskScheduleTree.ContextMenu = taskScheduleMenu;
            recordingScheduleTree.ContextMenu = recordingScheduleMenu;

            // ObjectBroker is the repository used for adds, removes and name lookups, and it is
            // set to the current Latest repository here.
            ObjectBroker = ObjectRepositoryAccess.Latest;

            labelRecordingSchedules.Text = Resources.TITLE_RECORDING_SCHEDULES;
            labelTaskSchedules.Text = Resources.TITLE_TASK_SCHEDULES;
            addTaskSchedule.Text = Resources.MENU_ITEM_ADD;
            deleteTaskSchedule.Text = Resources.MENU_ITEM_DELETE;

            logger = LogManager.GetLogger(GetType());
            GroupBoxHelper.Init(labelRecordingSchedules, true);
            GroupBoxHelper.Init(labelTaskSchedules, true);

            // All five controls fill their panels, so the selection handlers choose between them
            // only through Visible.
            recordingScheduleTopPanel.Dock = DockStyle.Fill;
            taskScheduleTopPanel.Dock = DockStyle.Fill;
            recurringControl.Dock = DockStyle.Fill;
            taskScheduleTabCtrl.Dock = DockStyle.Fill;
            recordingScheduleTabCtrl.Dock = DockStyle.Fill;
            // The page starts in the recording-schedule layout, matching the first recording node
            // that FillTrees selects next.
            taskScheduleTopPanel.Visible = false;
            recurringControl.Visible = false;

            // lastNode is still null here, so LoadTree selects the first recording node. That
            // node's handler sets the recording editor's schedule, and UpdateData then fills the
            // editor. FillTrees indexes the first recording node, so at least one non-default
            // recording schedule must exist.
            FillTrees();
            recordingScheduleTabCtrl.UpdateData();

            // Ties controls to areas through AreaServiceAccessor. The rename toolbar button is
            // later moved between the two table areas by the selection handlers.
            AreaServiceAccessor.SetArea(AreasEnum.DevicesEdit, new Control[] { FilterTextBox });
            AreaServiceAccessor.SetArea(AreasEnum.TaskScheduleEdit, new Control[] { labelTaskSchedules });
            // This line holds two registrations: the task table area and the recording schedule
            // edit area.
            AreaServiceAccessor.SetArea(AreasEnum.TaskScheduleTable, new Control[] { recurringControl, taskScheduleTopPanel }); AreaServiceAccessor.SetArea(AreasEnum.RecordingScheduleEdit, new Control[] { recordingScheduleTree });
        }

        /// <summary>
        /// Gets the count of the defined task schedules.
        /// </summary>
        [Browsable(false)]
        public int TaskScheduleCount
        {
            get
            {
                // Counts the repository rather than the tree. LoadTree leaves out
                // DefaultAlwaysScheduleDataObject entries, so this number can differ from the
                // nodes shown.
                return ObjectRepositoryAccess.Latest[typeof(TaskScheduleDataObject)].Count;
            }
        }

        /// <summary>
        /// Gets the count of the defined recording schedules.
        /// </summary>
        [Browsable(false)]
        public int RecordingScheduleCount
        {
            get
            {
                // Counts the repository rather than the tree, so schedules that LoadTree skips are
                // included.
                return ObjectRepositoryAccess.Latest[typeof(RecordingScheduleDataObject)].Count;
            }
        }

        private void Init()
        {
            // The toolbar button, the task menu item and the recording menu item all use
            // RenameEvent, which works out the target tree from focus.
            btnRenameTool = AddToolbarButton(Resources.TOOLTIP_BTN_RENAME_SCHEDULE, Resources.Rename_24, RenameEvent);
            btnRenameTool.IsFirstInGroup = true;

            UpdateButtonStates();
        }

        /// <summary>
        /// Two separate rename items are created because a WinForms MenuItem can belong to only one
        /// menu at a time.
        /// </summary>
        private void InitContextMenu()
        {
            contextMenuItemAdd = new MenuItem(Resources.MENU_ITEM_ADD, AddEvent);
            contextMenuItemDelete = new MenuItem(Resources.MENU_ITEM_DELETE, DeleteEvent);
            contextMenuItemRename = new MenuItem(Resources.MENU_ITEM_RENAME, RenameEvent);
            contextMenuItemRenameRecording = new MenuItem(Resources.MENU_ITEM_RENAME, RenameEvent);

            taskScheduleMenu.MenuItems.Add(contextMenuItemAdd);
            taskScheduleMenu.MenuItems.Add(contextMenuItemDelete);
            taskScheduleMenu.MenuItems.Add(contextMenuItemRename);

            recordingScheduleMenu.MenuItems.Add(contextMenuItemRenameRecording);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when disposing explicitly.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override override2 = new Infragistics.Win.UltraWinTree.Override();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulesPage));
            this.recordingScheduleMenu = new System.Windows.Forms.ContextMenu();
            this.taskScheduleMenu = new System.Windows.Forms.ContextMenu();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.labelTaskSchedules = new Infragistics.Win.Misc.UltraGroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.taskScheduleTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.panel1 = new System.Windows.Forms.Panel();
            this.addTaskSchedule = new Infragistics.Win.Misc.UltraButton();
            this.deleteTaskSchedule = new Infragistics.Win.Misc.UltraButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.labelRecordingSchedules = new Infragistics.Win.Misc.UltraGroupBox();
            this.recordingScheduleTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelScheduleConfig = new System.Windows.Forms.Panel();
            this.panelPatternType = new System.Windows.Forms.Panel();
            this.ConfigurationControl_Fill_Panel.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.labelTaskSchedules)).BeginInit();
            this.labelTaskSchedules.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.taskScheduleTree)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.labelRecordingSchedules)).BeginInit();
            this.labelRecordingSchedules.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordingScheduleTree)).BeginInit();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConfigurationControl_Fill_Panel
            // 
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.panelRight);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.splitter1);
            this.ConfigurationControl_Fill_Panel.Controls.Add(this.panelLeft);
            resources.ApplyResources(this.ConfigurationControl_Fill_Panel, "ConfigurationControl_Fill_Panel");
            // 
            // panelLeft
            // 
            this.panelLeft.BackColor = System.Drawing.SystemColors.Control;
            this.panelLeft.Controls.Add(this.panel4);
            this.panelLeft.Controls.Add(this.panel3);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.labelTaskSchedules);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // labelTaskSchedules
            // 
            this.labelTaskSchedules.ContentPadding.Bottom = 10;
            this.labelTaskSchedules.ContentPadding.Left = 10;
            this.labelTaskSchedules.ContentPadding.Right = 10;
            this.labelTaskSchedules.Controls.Add(this.panel2);
            this.labelTaskSchedules.Controls.Add(this.panel1);
            resources.ApplyResources(this.labelTaskSchedules, "labelTaskSchedules");
            this.labelTaskSchedules.Name = "labelTaskSchedules";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.taskScheduleTree);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // taskScheduleTree
            // 
            appearance1.BackColor2 = System.Drawing.Color.White;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            this.taskScheduleTree.Appearance = appearance1;
            resources.ApplyResources(this.taskScheduleTree, "taskScheduleTree");
            this.taskScheduleTree.FullRowSelect = true;
            this.taskScheduleTree.HideSelection = false;
            this.taskScheduleTree.LeftImagesSize = new System.Drawing.Size(24, 24);
            this.taskScheduleTree.Name = "taskScheduleTree";
            override1.HotTracking = Infragistics.Win.DefaultableBoolean.True;
            override1.LabelEdit = Infragistics.Win.DefaultableBoolean.True;
            override1.ShowEditorButtons = Infragistics.Win.UltraWinTree.ShowEditorButtons.Never;
            this.taskScheduleTree.Override = override1;
            this.taskScheduleTree.ShowLines = false;
            this.taskScheduleTree.ShowRootLines = false;
            this.taskScheduleTree.AfterLabelEdit += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.AfterLabelEditEvent);
            this.taskScheduleTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.taskScheduleTree_AfterSelectEvent);
            this.taskScheduleTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeMouseDown);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.addTaskSchedule);
            this.panel1.Controls.Add(this.deleteTaskSchedule);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // addTaskSchedule
            // 
            resources.ApplyResources(this.addTaskSchedule, "addTaskSchedule");
            this.addTaskSchedule.Name = "addTaskSchedule";
            this.addTaskSchedule.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.addTaskSchedule.Click += new System.EventHandler(this.AddEvent);
            // 
            // deleteTaskSchedule
            // 
            resources.ApplyResources(this.deleteTaskSchedule, "deleteTaskSchedule");
            this.deleteTaskSchedule.Name = "deleteTaskSchedule";
            this.deleteTaskSchedule.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.deleteTaskSchedule.Click += new System.EventHandler(this.DeleteEvent);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.labelRecordingSchedules);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // labelRecordingSchedules
            // 
            this.labelRecordingSchedules.ContentPadding.Bottom = 10;
            this.labelRecordingSchedules.ContentPadding.Left = 10;
            this.labelRecordingSchedules.ContentPadding.Right = 10;
            this.labelRecordingSchedules.ContentPadding.Top = 10;
            this.labelRecordingSchedules.Controls.Add(this.recordingScheduleTree);
            resources.ApplyResources(this.labelRecordingSchedules, "labelRecordingSchedules");
            this.labelRecordingSchedules.Name = "labelRecordingSchedules";
            // 
            // recordingScheduleTree
            // 
            appearance2.BackColor2 = System.Drawing.Color.White;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            this.recordingScheduleTree.Appearance = appearance2;
            resources.ApplyResources(this.recordingScheduleTree, "recordingScheduleTree");
            this.recordingScheduleTree.FullRowSelect = true;
            this.recordingScheduleTree.HideSelection = false;
            this.recordingScheduleTree.LeftImagesSize = new System.Drawing.Size(24, 24);
            this.recordingScheduleTree.Name = "recordingScheduleTree";
            override2.HotTracking = Infragistics.Win.DefaultableBoolean.True;
            override2.LabelEdit = Infragistics.Win.DefaultableBoolean.True;
            override2.ShowEditorButtons = Infragistics.Win.UltraWinTree.ShowEditorButtons.Never;
            this.recordingScheduleTree.Override = override2;
            this.recordingScheduleTree.ShowLines = false;
            this.recordingScheduleTree.ShowRootLines = false;
            this.recordingScheduleTree.AfterLabelEdit += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.AfterLabelEditEvent);
            this.recordingScheduleTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.recordingScheduleTree_AfterSelectEvent);
            this.recordingScheduleTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeMouseDown);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.panelScheduleConfig);
            this.panelRight.Controls.Add(this.panelPatternType);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // panelScheduleConfig
            // 
            resources.ApplyResources(this.panelScheduleConfig, "panelScheduleConfig");
            this.panelScheduleConfig.Name = "panelScheduleConfig";
            // 
            // panelPatternType
            // 
            resources.ApplyResources(this.panelPatternType, "panelPatternType");
            this.panelPatternType.Name = "panelPatternType";
            // 
            // SchedulesPage
            // 
            this.Name = "SchedulesPage";
            resources.ApplyResources(this, "$this");
            this.ConfigurationControl_Fill_Panel.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.labelTaskSchedules)).EndInit();
            this.labelTaskSchedules.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.taskScheduleTree)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.labelRecordingSchedules)).EndInit();
            this.labelRecordingSchedules.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recordingScheduleTree)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected override Bitmap ActiveBitmap
        {
            get
            {
                return Resources.MainScheduler_40;
            }
        }

        protected override Bitmap InactiveBitmap
        {
            get
            {
                return Resources.MainScheduler_40_i;
            }
        }

        protected override string Title
        {
            get
            {
                return Resources.TITLE_CONFIG_PAGE_SCHEDULES;
            }
        }

        /// <summary>
        /// The same fixed identifier is returned on every call.
        /// </summary>
        protected override Guid HelpId
        {
            get
            {
                return new Guid("{67ED6B6C-0684-419e-A91D-CA4336C9EFE9}");
            }
        }

        /// <summary>
        /// Ending node edits first commits any half-typed name through AfterLabelEditEvent before
        /// the view models accept their changes. If the server is not available, nothing is
        /// submitted, and the changes stay pending in the repository and on screen.
        /// </summary>
        protected override void OnAccept()
        {
            EndNodeEditing();
            AcceptChangesOfViewModels();
            if (IsServerAvailable())
            {
                SubmitRepository();
                SetRepositoryClean();
                // Reloads the trees and the recording table from the newly submitted repository.
                OnActivate(this);
            }
        }

        /// <summary>
        /// The edit is committed and only then rejected along with the rest of the repository, so a
        /// name being typed is discarded as well. OnActivate then rebuilds the trees from the
        /// restored data.
        /// </summary>
        protected override void OnCancel()
        {
            EndNodeEditing();
            RejectRepository();
            RejectChangesOfViewModels();
            OnActivate(this);
        }

        /// <summary>
        /// After the trees have been rebuilt, lastNode still refers to a node from the previous
        /// load. This method looks in the tree that matches the schedule's type for a node whose
        /// Tag equals lastNode's Tag and selects it. If there is no match, lastNode is cleared. The
        /// selection handlers ignore a node whose Tag is the same object as lastNode.Tag, so this
        /// reselection does not reload the editor in that case.
        /// </summary>
        private void SetLastNode()
        {
            if (lastNode == null)
            {
                return;
            }
            TreeNodesCollection col;
            if (lastNode.Tag is RecordingScheduleDataObject)
            {
                col = recordingScheduleTree.Nodes;
            }
            else
            {
                col = taskScheduleTree.Nodes;
            }

            foreach (UltraTreeNode node in col)
            {
                if (node.Tag.Equals(lastNode.Tag))
                {
                    node.Selected = true;
                    // Uses the same begin-edit and cancel-edit pair as SelectNode.
                    node.BeginEdit();
                    node.EndEdit(true);
                    return;
                }
            }

            lastNode = null;
        }

        /// <summary>
        /// Rebuilding the trees creates new nodes, so the recording table is reset and reloaded,
        /// and SetLastNode then re-points the selection.
        /// </summary>
        protected override void OnActivate(ConfigurationControl lastActiveConfig)
        {
            FillTrees();
            recordingScheduleTabCtrl.Clear();
            recordingScheduleTabCtrl.UpdateData();
            SetLastNode();
        }

        protected override void OnAppearanceChanged(Appearance appearance)
        {
            base.OnAppearanceChanged(appearance);
            splitter1.BackColor = appearance["ConfigClientSplitterColor"];
        }

        /// <summary>
        /// Only top-level nodes are checked. Schedules are matched by Id rather than by reference,
        /// so a schedule reloaded from the repository still finds its node. Every Tag is expected
        /// to be a ScheduleDataObject, as CreateTreeNode sets it.
        /// </summary>
        private UltraTreeNode FindTreeNode(UltraTree tree, ScheduleDataObject tag)
        {
            if ((tree == null) || (tag == null))
            {
                return null;
            }

            ScheduleDataObject schedule;
            foreach (UltraTreeNode node in tree.Nodes)
            {
                schedule = node.Tag as ScheduleDataObject;
                if (schedule.Id == tag.Id)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// The recording tree is searched before the task tree. Null is returned when neither tree
        /// has the schedule.
        /// </summary>
        private UltraTreeNode FindTreeNode(ScheduleDataObject tag)
        {
            if (tag == null)
            {
                return null;
            }
            UltraTreeNode result = FindTreeNode(recordingScheduleTree, tag);
            if (result != null)
            {
                return result;
            }

            return FindTreeNode(taskScheduleTree, tag);
        }
        /// <summary>
        /// Reloads both trees and reselects the previously selected schedule by Id. For example, if
        /// a task schedule was selected and still exists, its new node is selected. If it has been
        /// deleted, selection falls back to the first recording node.
        /// </summary>
        private void FillTrees()
        {
            // Only the recording tree may auto-select its first node, and only while lastNode is
            // null.
            LoadTree(recordingScheduleTree, typeof(RecordingScheduleDataObject), true);
            LoadTree(taskScheduleTree, typeof(TaskScheduleDataObject), false);

            // CreateTreeNode already adds an icon, and this call recomputes the icon for every
            // recording node.
            UpdateTreeNodeIcons(recordingScheduleTree);

            var last = FindTreeNode(LastSelectedSchedule);
            if (last == null)
            {
                last = recordingScheduleTree.Nodes[0];
            }

            SelectNode(last);
        }

        /// <summary>
        /// Nodes are added in ascending OrderBy, and default-always schedules are never listed.
        /// </summary>
        private void LoadTree(UltraTree tree, Type type, bool selectFirstNode)
        {
            tree.Nodes.Clear();

            foreach (ScheduleDataObject schedule in ObjectRepositoryAccess.Latest[type].Sort("OrderBy ASC"))
            {
                if (schedule is DefaultAlwaysScheduleDataObject)
                {
                    continue;
                }

                tree.Nodes.Add(CreateTreeNode(schedule));
            }

            // Selecting a node normally sets lastNode through the AfterSelect handler. The
            // fallback assignment covers the case where that handler returned before assigning it.
            if (selectFirstNode && (tree.Nodes.Count > 0) && (lastNode == null))
            {
                SelectNode(tree.Nodes[0]);
                if (lastNode == null)
                {
                    lastNode = tree.Nodes[0];
                }
            }
        }

        /// <summary>
        /// The node's Tag holds the schedule itself, and all later code reads the schedule back
        /// from Tag.
        /// </summary>
        private UltraTreeNode CreateTreeNode(ScheduleDataObject schedule)
        {
            UltraTreeNode result = new UltraTreeNode();
            result.Text = schedule.DisplayName;
            result.Tag = schedule;
            result.LeftImages.Add(ScheduleImageProvider.GetInstance().GetImage24(schedule));

            return result;
        }

        /// <summary>
        /// The new schedule is added only to ObjectBroker and is submitted on the next accept. Its
        /// OrderBy is one past the current highest, so appending the node keeps the tree in OrderBy
        /// order. Selecting the node shows its editor, and BeginEdit puts the label straight into
        /// rename mode.
        /// </summary>
        private void AddNewTaskSchedule()
        {
            TaskScheduleDataObject schedule = new TaskScheduleDataObject();
            schedule.DisplayName = CreateUniqueName();
            schedule.DisplayColor = TaskScheduleColors.Active;
            schedule.OrderBy = NextTaskScheduleNumber();
            ObjectBroker.Add(schedule);

            UltraTreeNode node = CreateTreeNode(schedule);
            taskScheduleTree.Nodes.Add(node);
            node.Selected = true;
            node.BeginEdit();
            UpdateButtonStates();
        }

        private int NextTaskScheduleNumber()
        {
            // Takes the highest OrderBy among the task schedules and adds one. For example, with
            // values 1, 2 and 5 the next value is 6.
            TaskScheduleDataObject schedule = ObjectRepositoryAccess.Latest[typeof(TaskScheduleDataObject)].Sort("OrderBy DESC").GetFirst() as TaskScheduleDataObject;

            return schedule.OrderBy + 1;
        }

        /// <summary>
        /// Appends 1, 2, 3 and so on to the default name until no schedule has that DisplayName.
        /// For example, if "&lt;default&gt; 1" and "&lt;default&gt; 2" exist, the result is
        /// "&lt;default&gt; 3". Names are checked against all schedules, not only task schedules.
        /// </summary>
        private string CreateUniqueName()
        {
            string baseName;
            int nameNumber = 1;

            do
            {
                baseName = string.Format("{0} {1}", Resources.DEFAULT_NAME_OF_NEW_TASK_SCHEDULE, nameNumber++);
            } while (ObjectBroker[typeof(ScheduleDataObject)].Filter("DisplayName", baseName).Exists());

            return baseName;
        }

        private void DeleteTaskSchedule()
        {
            if ((taskScheduleTree == null) || (taskScheduleTree.ActiveNode == null))
            {
                return;
            }

            // store active node, because after changing of selection, information about active elemen will disappear
            UltraTreeNode activeNode = taskScheduleTree.ActiveNode;
            // Selecting the node first makes the editor and lastNode refer to the schedule about
            // to be deleted.
            SelectNode(activeNode);

            TaskScheduleDataObject schedule = activeNode.Tag as TaskScheduleDataObject;

            if (schedule == null)
            {
                return;
            }

            // A schedule that is still in use is kept, and the user is told why.
            if (!Util.CanDelete(ObjectBroker, schedule))
            {
                HostApplication.GuiHost.MessageBox.ShowInformation(Resources.MSG_A_SCHEDULE_CANNOT_BE_DELETED_BECAUSE_IN_USE);
                return;
            }

            // Selection moves to the previous visible node, or to the next one if there is none,
            // before the node is removed. If neither exists, SelectNode does nothing.
            SelectNode((activeNode.PrevVisibleNode != null) ? activeNode.PrevVisibleNode : activeNode.NextVisibleNode);
            activeNode.Remove();
            ObjectBroker.Remove(schedule);

            // When the last task schedule is deleted, the selection falls back to the first
            // recording schedule so the right side still shows a schedule.
            if (taskScheduleTree.Nodes.Count < 1)
            {
                SelectNode(recordingScheduleTree.Nodes[0]);
            }

            UpdateButtonStates();
        }

        private void RenameEvent(object sender, EventArgs e)
        {
            // Any rename source uses the task tree only while that tree has focus, and otherwise
            // uses the recording tree. AfterLabelEditEvent then validates the new label.
            var tree = taskScheduleTree.Focused ? taskScheduleTree : recordingScheduleTree;
            if ((tree != null) && (tree.ActiveNode != null))
            {
                tree.ActiveNode.BeginEdit();
            }
        }

        /// <summary>
        /// Both trees use this handler. The label is trimmed, and if it is unchanged or invalid the
        /// node text is reset to the stored name. For example, "  Night  " is stored as "Night" if
        /// it is unique and not empty.
        /// </summary>
        private void AfterLabelEditEvent(object sender, NodeEventArgs e)
        {
            ScheduleDataObject schedule = e.TreeNode.Tag as ScheduleDataObject;
            if (schedule == null)
            {
                return;
            }

            string newText = e.TreeNode.Text.Trim();
            if ((schedule.DisplayName == newText) || !IsScheduleNameValid(schedule, newText))
            {
                e.TreeNode.Text = schedule.DisplayName;
                return;
            }

            schedule.DisplayName = newText;
        }

        /// <summary>
        /// Uniqueness is checked before length, and each failure shows its own message. An empty
        /// name is rejected without any message.
        /// </summary>
        private bool IsScheduleNameValid(ScheduleDataObject schedule, string newText)
        {
            if (ExistsScheduleName(schedule, newText))
            {
                HostApplication.GuiHost.MessageBox.ShowInformation(Resources.SCHEDULE_NAME_NOT_UNIQUE);
                return false;
            }
            if (newText.Length > MaxScheduleNameLenght)
            {
                HostApplication.GuiHost.MessageBox.ShowInformation(string.Format(Resources.SCHEDULE_NAME_TO_LONG, MaxScheduleNameLenght));
                return false;
            }

            return newText.Length > 0;
        }

        private bool ExistsScheduleName(ScheduleDataObject schedule, string newName)
        {
            // Finds a schedule of any type with exactly this name. The schedule being renamed is
            // not counted against itself.
            DataObject result = ObjectBroker[typeof(ScheduleDataObject)].Filter("DisplayName", newName).GetFirst();
            if ((result == null) || result.Equals(schedule))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every button and its context menu counterpart are enabled without any condition. The
        /// rename menu items are not touched here.
        /// </summary>
        private void UpdateButtonStates()
        {
            btnRenameTool.Enabled = true;

            deleteTaskSchedule.Enabled = true;

            contextMenuItemDelete.Enabled = deleteTaskSchedule.Enabled;
            addTaskSchedule.Enabled = true;
            contextMenuItemAdd.Enabled = addTaskSchedule.Enabled;
        }

        private void UpdateTreeNodeIcons(UltraTree tree)
        {
            // BeginUpdate and EndUpdate keep the tree from repainting once per node while the
            // icons are replaced.
            tree.BeginUpdate();
            foreach (UltraTreeNode node in tree.Nodes)
            {
                node.LeftImages.Clear();
                node.LeftImages.Add(ScheduleImageProvider.GetInstance().GetImage24(node.Tag as ScheduleDataObject));
            }

            tree.EndUpdate();
        }

        /// <summary>
        /// Focusing the tree before selecting moves keyboard focus there, and RenameEvent relies on
        /// focus. Selecting fires AfterSelect. The edit is then started and immediately cancelled.
        /// </summary>
        private void SelectNode(UltraTreeNode node)
        {
            if (node == null)
            {
                return;
            }

            node.Control.Focus();
            node.Selected = true;

            node.BeginEdit();
            node.EndEdit(true);
        }

        private void EndNodeEditing(UltraTreeNode node)
        {
            if ((node != null) && node.IsEditing)
            {
                // Passing false to EndEdit keeps the typed text, so AfterLabelEditEvent applies
                // it.
                node.EndEdit(false);
            }
        }

        private void EndNodeEditing(UltraTree tree)
        {
            EndNodeEditing(tree.ActiveNode);
        }

        private void EndNodeEditing()
        {
            EndNodeEditing(recordingScheduleTree);
            EndNodeEditing(taskScheduleTree);
        }

        private void AddEvent(object sender, EventArgs e)
        {
            AddNewTaskSchedule();
        }

        private void DeleteEvent(object sender, EventArgs e)
        {
            DeleteTaskSchedule();
        }

        /// <summary>
        /// Any mouse button, including a right-click, selects the node under the pointer, so
        /// context menu commands act on that node. A click on empty space leaves the selection
        /// unchanged.
        /// </summary>
        private void TreeMouseDown(object sender, MouseEventArgs e)
        {
            UltraTree tree = sender as UltraTree;
            if (tree == null)
            {
                return;
            }

            UltraTreeNode node = tree.GetNodeFromPoint(new Point(e.X, e.Y));
            if (node == null)
            {
                return;
            }

            SelectNode(node);
        }


        /// <summary>
        /// Replaces the settings with a new daily pattern that repeats once and starts today.
        /// </summary>
        private void CreateRecurrenceSettings(TaskScheduleDataObject schedule)
        {
            schedule.RecurrenceSettings = new ScheduleRecurrenceDataItem(schedule);
            schedule.RecurrenceSettings.RecurrencePattern = RecurrencePattern.Daily;
            schedule.RecurrenceSettings.RepeatCount = 1;
            schedule.RecurrenceSettings.StartDate = DateTime.Today;
        }

        /// <summary>
        /// Applies only while a task schedule is selected. Standard mode removes the recurrence
        /// settings from the repository, shows the table editor and sets the continuous icon.
        /// Recurring mode creates default recurrence settings, shows the recurring editor and sets
        /// the recurring icon.
        /// </summary>
        private void OnModeChangedEvent(object sender, EventArgs e)
        {
            if (lastNode == null)
            {
                return;
            }

            TaskScheduleDataObject schedule = lastNode.Tag as TaskScheduleDataObject;
            if (schedule == null)
            {
                return;
            }

            if (taskScheduleTopPanel.StandardMode)
            {
                taskScheduleTabCtrl.Visible = true;
                taskScheduleTabCtrl.Schedule = schedule;

                taskScheduleTopPanel.StandardMode = true;
                recurringControl.Visible = false;
                // remove recurrence settings
                ObjectBroker.Remove(schedule.RecurrenceSettings);
                schedule.RecurrenceSettings = null;
                lastNode.LeftImages.Clear();
                lastNode.LeftImages.Add(ScheduleImageProvider.GetInstance().TaskScheduleContinuousImage24);
                taskScheduleTabCtrl.Clear();
                taskScheduleTabCtrl.Schedule = schedule;
            }
            else
            {
                CreateRecurrenceSettings(schedule);
                recurringControl.Clear();
                recurringControl.Visible = true;
                recurringControl.Schedule = schedule;

                taskScheduleTopPanel.StandardMode = false;
                taskScheduleTabCtrl.Visible = false;

                lastNode.LeftImages.Clear();
                lastNode.LeftImages.Add(ScheduleImageProvider.GetInstance().TaskScheduleRecurringImage24);
                // Toggling Selected off and on re-applies the selection to the updated node.
                lastNode.Selected = false;
                lastNode.Selected = true;

                lastNode.BeginEdit();
                lastNode.EndEdit(true);
            }
        }

        private void recordingScheduleTree_AfterSelectEvent(object sender, SelectEventArgs e)
        {
            // Clears the other tree so only one schedule looks selected. If that clear raises the
            // task tree's AfterSelect, the empty-selection check there returns early.
            if (taskScheduleTree.SelectedNodes != null)
            {
                taskScheduleTree.SelectedNodes.Clear();
            }

            if ((e.NewSelections.Count == 0) || e.NewSelections[0].Tag == null)
            {
                return;
            }

            RecordingScheduleDataObject schedule = e.NewSelections[0].Tag as RecordingScheduleDataObject;
            if (schedule == null)
            {
                return;
            }

            // Compares by reference, so choosing the already selected schedule object again does
            // nothing.
            if ((lastNode != null) && (lastNode.Tag == schedule))
            {
                return;
            }

            recordingScheduleTabCtrl.Schedule = schedule;
            // The recording editor is cleared and reloaded only when arriving from no selection or
            // from a task schedule. Moving between recording schedules just swaps the schedule.
            if ((lastNode == null) || (lastNode.Tag is TaskScheduleDataObject))
            {
                // reset content control
                recordingScheduleTabCtrl.Clear();
                recordingScheduleTabCtrl.UpdateData();
            }

            taskScheduleTopPanel.StandardMode = true;
            taskScheduleTopPanel.Visible = false;
            // Each visibility flag here is derived from the line above it, so reordering these
            // lines changes the layout. The result shows the recording top panel and the recording
            // table.
            recordingScheduleTopPanel.Visible = !taskScheduleTopPanel.Visible;
            recurringControl.Visible = false;
            taskScheduleTabCtrl.Visible = recurringControl.Visible;
            recordingScheduleTabCtrl.Visible = !recurringControl.Visible;

            lastNode = e.NewSelections[0];
            // Moves the rename toolbar button into the recording table area.
            btnRenameTool.SetArea(AreasEnum.RecordingScheduleTable);
        }

        private void taskScheduleTree_AfterSelectEvent(object sender, SelectEventArgs e)
        {
            // Clears the recording tree's selection so only the task schedule looks selected.
            if (recordingScheduleTree.SelectedNodes != null)
            {
                recordingScheduleTree.SelectedNodes.Clear();
            }

            if ((e.NewSelections.Count == 0) || e.NewSelections[0].Tag == null)
            {
                return;
            }

            TaskScheduleDataObject schedule = e.NewSelections[0].Tag as TaskScheduleDataObject;
            if (schedule == null)
            {
                return;
            }

            if ((lastNode != null) && (lastNode.Tag == schedule))
            {
                return;
            }

            // Schedules that have recurrence settings open in the recurring editor, and all others
            // open in the table editor. Each editor is cleared, given the schedule and reloaded.
            bool isRecurring = schedule.HasRecurrenceSettings();

            taskScheduleTopPanel.StandardMode = !isRecurring;
            taskScheduleTopPanel.Visible = true;
            recordingScheduleTopPanel.Visible = !taskScheduleTopPanel.Visible;
            recurringControl.Visible = isRecurring;
            taskScheduleTabCtrl.Visible = !recurringControl.Visible;
            recordingScheduleTabCtrl.Visible = false;

            if (isRecurring)
            {
                recurringControl.Clear();
                recurringControl.Schedule = schedule;
                recurringControl.UpdateData();
            }
            else
            {
                taskScheduleTabCtrl.Clear();
                taskScheduleTabCtrl.Schedule = schedule;
                taskScheduleTabCtrl.UpdateData();
            }

            lastNode = e.NewSelections[0];
            btnRenameTool.SetArea(AreasEnum.TaskScheduleTable);
        }

        /// <summary>
        /// Calls MarkDirty on every recording schedule in the repository.
        /// </summary>
        private void SetAllRecordingSchedulesDirty()
        {
            foreach (RecordingScheduleDataObject schedule in ObjectRepositoryAccess.Latest[typeof(RecordingScheduleDataObject)])
            {
                schedule.MarkDirty();
            }
        }

        private void OnSelectionChanged(IScheduleTable scheduleTable)
        {
            //This function is called, when we change a value in scheduleTable, but do not change the schedule itself

            if (lastNode == null)
            {
                return;
            }

            if (!(lastNode.Tag is RecordingScheduleDataObject))
            {
                return;
            }

            // Recomputes every recording node's icon from its schedule after the table edit.
            UpdateTreeNodeIcons(recordingScheduleTree);

            // all recording schedules are influenced by any changes in one of them
            SetAllRecordingSchedulesDirty();
        }
    }
}
