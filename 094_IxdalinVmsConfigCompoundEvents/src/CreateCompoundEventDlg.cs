/*
 * Creates or edits a compound event, which combines event-state conditions that are each bound to
 * a set of objects, in a modal WinForms dialog. Picking a state value in ultraTreeStates loads
 * that state's objects into the checkbox tree ultraTreeObjects. Checking or unchecking an object
 * adds or removes an item in the shared CompoundEventModel, and conditionTree is then rebuilt from
 * that model through its UltraTreeController. Selecting or activating nodes in conditionTree sets
 * what the Remove and Switch tools act on, and moves the state tree and object tree back to the
 * matching condition. OK validates the name, saves through CompoundEventDataAccessor and exposes
 * the result through the New* properties. Dispose tears down the tools, trees and handlers once,
 * guarded by the disposed flag.
 */
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Vms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.Vms.Filter;
using Ixdalin.HostApplication.Gui;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Controls.Toolkit.Extensions;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Views;
using Ixdalin.Vms.Config.CompoundEvents.Accessor;
using Ixdalin.Vms.Config.CompoundEvents.Model;
using ObjectRepository.Packages.EventsAndAlarms;
using Ixdalin.Vms.Core.EventTree;
using System.Linq;
using Ixdalin.Vms.Config.CompoundEvents.ConditionTree;
using System.Drawing;
using Ixdalin.IoCServiceProvider;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolbars;
using CompoundEventObject = Ixdalin.Vms.Config.CompoundEvents.Model.CompoundEventObject;
using SelectType = Infragistics.Win.UltraWinTree.SelectType;

namespace Ixdalin.Vms.Config.CompoundEvents
{
    /// <summary>
    /// Events dialog.
    /// </summary>
    public class CreateCompoundEventDlg : Form
    {
        #region fields

        /// <summary>
        /// True when the constructor receives no existing compound event data object. It chooses
        /// the caption and default name, forces the duplicate-name check in OK, and skips the
        /// initial tree selection.
        /// </summary>
        private bool createMode = true;

        /// <summary>
        /// Holds the compound event being edited, the current event item, the selected object key
        /// and the object items cached per key. Every tree refresh in this dialog reads from it.
        /// </summary>
        private CompoundEventModel model;
        /// <summary>
        /// Creates or loads the compound event, checks whether a name is taken, fetches object
        /// items per key and saves the result.
        /// </summary>
        private CompoundEventDataAccessor accessor;

        /// <summary>
        /// Captured once per dialog and shared by the event tree controller and the accessor, so
        /// both work on the same repository instance.
        /// </summary>
        private readonly ObjectBroker broker = ObjectRepositoryAccess.Latest;

        /// <summary>
        /// Assigned only when the selected state-tree node is a StateValueNode; its event name and
        /// state value then build the current event item and the object key.
        /// </summary>
        private StateInfo selectedStateCondition;

        /// <summary>
        /// Target of the Remove tool. It is replaced on every OnToolRemoveEnabled call, and an
        /// empty RemoveItems keeps the tool disabled.
        /// </summary>
        private RemoveItems selectedRemoveItems;

        /// <summary>
        /// Target of the Switch tool: the whole compound event (switches the condition operator),
        /// one condition (switches its object operator), or nothing.
        /// </summary>
        private ChangeItem selectedChangeItem;

        /// <summary>
        /// Flag if tree should be updated (true) or not (false).
        /// </summary>
        private bool updateConditionTree = true;

        private Label objectCaptionLabel;
        private UltraGroupBox ultraGroupBox1;
        private UltraGroupBox ultraGroupBox2;
        private UltraButton btnCancel;
        private UltraButton btnOk;
        private Label label4;
        /// <summary>
        /// State tree filled by eventTreeController, with single selection; selecting a state value
        /// drives the object tree.
        /// </summary>
        private UltraTree ultraTreeStates;
        /// <summary>
        /// Checkbox list of objects for the current state key; each node's check state mirrors
        /// whether the model holds that object as an item.
        /// </summary>
        private UltraTree ultraTreeObjects;
        private Label label2;
        private TextBox eventName;
        /// <summary>
        /// Shows the model's compound event. Extended selection lets several conditions or objects
        /// be removed at once.
        /// </summary>
        private UltraTree conditionTree;
        private EventTreeController eventTreeController;
        private Panel createCompoundEventDlgFillPanel;
        private Label labelCompoundEventTree;
        /// <summary>
        /// Built in CreateConditionTree. Update() rebuilds the nodes from the model, which is why
        /// selections are restored by path afterwards.
        /// </summary>
        private UltraTreeController conditionTreeController;
        private UltraToolbarsManager toolBar;
        private System.ComponentModel.IContainer components;
        private UltraToolbarsDockArea _CreateCompoundEventDlg_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _CreateCompoundEventDlg_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _CreateCompoundEventDlg_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom;
        /// <summary>
        /// Hosted in the toolbar's control container tool; its FilterChanged event narrows the
        /// object list through the model.
        /// </summary>
        private Ixdalin.Controls.FilterTextBox filterTextBox1;

        #endregion

        #region constructor

        /// <summary>
        /// CreateDialog must run first because it calls InitializeComponent, which creates
        /// filterTextBox1; the result properties are reset only after that.
        /// </summary>
        public CreateCompoundEventDlg(CompoundEventDataObject compoundEventDo, CompoundDeviceDataObject device, IFilterFactory filterFactory, IList<string> filterTextBoxRecentList)
        {
            CreateDialog(compoundEventDo, device);
            filterTextBox1.FilterFactory = filterFactory;
            filterTextBox1.RecentList = filterTextBoxRecentList;
            CompoundEventNameChanged = false;
            NewCompoundEventName = string.Empty;
            NewCompoundEventDeviceDo = null;
            disposed = false;
        }

        #endregion

        #region properties

        /// <summary>
        /// Set true only by BtnOkClick, when the trimmed name differs from the model's name at save
        /// time.
        /// </summary>
        public bool CompoundEventNameChanged
        {
            get;
            private set;
        }

        /// <summary>
        /// Empty until OK renames the event; it then holds the trimmed new name.
        /// </summary>
        public string NewCompoundEventName
        {
            get;
            private set;
        }

        /// <summary>
        /// Returned by SaveCompoundEvent on OK and null before that. ClearProperties resets it on
        /// dispose, so callers must read it first.
        /// </summary>
        public CompoundDeviceDataObject NewCompoundEventDeviceDo
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Builds the controls, toolbar and state tree, then creates or loads the model.
        /// InitializeComponent must come before InitializeTools because the tools are looked up by
        /// key on toolBar, which the designer code creates.
        /// </summary>
        public void CreateDialog(CompoundEventDataObject compoundEventDo, CompoundDeviceDataObject device)
        {
            createMode = compoundEventDo == null;

            InitializeComponent();

            InitializeTools();

            // Sets the state tree's node image size before the event tree controller fills it.
            ultraTreeStates.LeftImagesSize = new Size(24, 24);

            var eventManager = ServiceProvider.GetObject<Ixdalin.Vms.Core.IEventManager>();

            // The event manager's device types determine which event types the controller shows.
            // The following lines index Nodes[0], so the tree is assumed to have at least one
            // root.
            eventTreeController = new EventTreeController(ultraTreeStates, broker, new StateFilter(), new Ixdalin.Vms.Core.EventTreeImageProvider(), eventManager.DeviceTypes);


            // select the first element in the list
            ultraTreeStates.Nodes[0].Selected = true;
            ultraTreeStates.Nodes[0].Expanded = true;
            ultraTreeStates.Focus();

            eventName.ReadOnly = false;

            accessor = new CompoundEventDataAccessor(broker);

            model = new CompoundEventModel();

            if (createMode)
            {
                // A new event starts with the default name and the And condition operator.
                CompoundEvent mdl = accessor.CreateCompoundEvent(Resource.DefaultName, ConditionOperation.And);
                model.CompoundEvent = mdl;
                Text = Resource.DialogCaptionCreate;

                eventName.Text = Resource.DefaultName;
            }
            else
            {
                // Edit mode loads the stored event for this data object and device.
                CompoundEvent mdl = accessor.GetCompoundEvent(compoundEventDo, device);
                model.CompoundEvent = mdl;
                Text = Resource.DialogCaptionEdit;

                eventName.Text = mdl.Name;

                CompoundEventCondition latestCondition = null;

                foreach (var condition in mdl.GetEventConditions())
                {
                    // Because ?? only assigns while latestCondition is null, the loop keeps the
                    // first condition returned. With conditions A, B and C it ends with A.
                    latestCondition = latestCondition ?? condition;
                }

                if (latestCondition != null)
                    SelectCondition(latestCondition);

            }

            // Needs model.CompoundEvent set above, because the root node is created from it.
            CreateConditionTree();
            EnableFilterTextBox();

            // Keeps the selection highlighted in both trees even when they lose focus.
            conditionTree.SetSelectionAlwaysColored();
            ultraTreeStates.SetSelectionAlwaysColored();
            ultraTreeObjects.SetNoFocus();

            if (!createMode)
            {
                // Runs only in edit mode, after CreateConditionTree, because it needs the
                // condition tree's nodes.
                InitialSelectionOfStateTreeAndConditionTree();
            }


            // Cancel and the filter box are tagged with area None, while the form is tagged
            // EventsDevices, the same area the toolbar checks with IsRestricted.
            AreaServiceAccessor.SetArea(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.None, btnCancel);
            AreaServiceAccessor.SetArea(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.None, filterTextBox1);
            AreaServiceAccessor.SetArea(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventsDevices, this);
        }

        /// <summary>
        /// Expands the state tree's active node, then activates, expands and selects a node in the
        /// condition tree. When no node is passed, it uses the deepest first-child node found by
        /// GetLastLevelNode.
        /// </summary>
        private void InitialSelectionOfStateTreeAndConditionTree(UltraTreeNode lastLevelNode = null)
        {
            ultraTreeStates.SetSelectedInactive();
            if (ultraTreeStates.ActiveNode != null)
            {
                ultraTreeStates.ActiveNode.Expanded = true;
            }

            // An empty condition tree leaves the selection untouched.
            if (conditionTree.Nodes.Count > 0 && conditionTree.Nodes[0] != null)
            {
                if (lastLevelNode == null)
                {
                    lastLevelNode = GetLastLevelNode(conditionTree.Nodes[0]);
                }

                if (lastLevelNode != null)
                {
                    conditionTree.ActiveNode = lastLevelNode;
                    conditionTree.ActiveNode.Expanded = true;

                    // Deselects the first currently selected node before selecting the target, so
                    // the target becomes the visible selection.
                    if (conditionTree.SelectedNodes.Count > 0 && conditionTree.SelectedNodes[0] != null)
                    {
                        conditionTree.SelectedNodes[0].Selected = false;
                    }

                    conditionTree.ActiveNode.Selected = true;
                    // Gives the condition tree input focus, so the new selection is the one the
                    // user acts on.
                    conditionTree.Select();
                }
            }
        }

        /// <summary>
        /// Follows the first child at each level down to a leaf. Root → first condition → first
        /// object returns that object node; a null or childless node returns itself.
        /// </summary>
        private static UltraTreeNode GetLastLevelNode(UltraTreeNode node)
        {
            if (node != null && node.Nodes.Count > 0)
            {
                return GetLastLevelNode(node.Nodes[0]);
            }
            return node;
        }

        #region designer

        /// <summary>
        /// Designer-built layout. Besides placing controls, it wires AfterSelect, AfterActivate,
        /// AfterCheck, btnOk.Click and ToolClick, which ClearEventHandlers later detaches, and it
        /// defines the tool keys used by InitializeTools and OnToolBarClick.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateCompoundEventDlg));
            var override1 = new Override();
            var appearance1 = new Infragistics.Win.Appearance();
            var override2 = new Override();
            var appearance2 = new Infragistics.Win.Appearance();
            var override3 = new Override();
            var ultraToolbar1 = new UltraToolbar("Toolbar");
            var buttonTool1 = new ButtonTool("ToolRemove");
            var buttonTool2 = new ButtonTool("ToolSelectAll");
            var buttonTool3 = new ButtonTool("ToolClearAll");
            var buttonTool4 = new ButtonTool("ToolSwitchConditions");
            var labelTool1 = new LabelTool("ToolText");
            var controlContainerTool1 = new ControlContainerTool("ToolContainer");
            var buttonTool5 = new ButtonTool("ToolRemove");
            var buttonTool6 = new ButtonTool("ToolSelectAll");
            var buttonTool7 = new ButtonTool("ToolClearAll");
            var buttonTool8 = new ButtonTool("ToolSwitchConditions");
            var controlContainerTool2 = new ControlContainerTool("ToolContainer");
            var labelTool2 = new LabelTool("ToolText");
            filterTextBox1 = new Ixdalin.Controls.FilterTextBox();
            ultraTreeStates = new UltraTree();
            ultraGroupBox1 = new UltraGroupBox();
            labelCompoundEventTree = new Label();
            conditionTree = new UltraTree();
            ultraGroupBox2 = new UltraGroupBox();
            label4 = new Label();
            objectCaptionLabel = new Label();
            ultraTreeObjects = new UltraTree();
            btnCancel = new UltraButton();
            btnOk = new UltraButton();
            eventName = new TextBox();
            label2 = new Label();
            createCompoundEventDlgFillPanel = new Panel();
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            toolBar = new UltraToolbarsManager(components);
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)ultraTreeStates).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox1).BeginInit();
            ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)conditionTree).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox2).BeginInit();
            ultraGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ultraTreeObjects).BeginInit();
            createCompoundEventDlgFillPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)toolBar).BeginInit();
            SuspendLayout();
            //
            // filterTextBox1
            //
            filterTextBox1.FilterFactory = null;
            resources.ApplyResources(filterTextBox1, "filterTextBox1");
            filterTextBox1.MaxRecentEntries = 10;
            filterTextBox1.Name = "filterTextBox1";
            filterTextBox1.NullText = "Filter...";
            filterTextBox1.RecentList = (IList<string>)resources.GetObject("filterTextBox1.RecentList");
            //
            // ultraTreeStates
            //
            resources.ApplyResources(ultraTreeStates, "ultraTreeStates");
            ultraTreeStates.Name = "ultraTreeStates";
            override1.SelectionType = SelectType.Single;
            ultraTreeStates.Override = override1;
            ultraTreeStates.AfterSelect += OnUltraTreeStatesAfterSelect;
            //
            // ultraGroupBox1
            //
            resources.ApplyResources(ultraGroupBox1, "ultraGroupBox1");
            appearance1.BackColor = SystemColors.Control;
            ultraGroupBox1.Appearance = appearance1;
            ultraGroupBox1.BackColorInternal = Color.Transparent;
            ultraGroupBox1.Controls.Add(labelCompoundEventTree);
            ultraGroupBox1.Controls.Add(conditionTree);
            ultraGroupBox1.Name = "ultraGroupBox1";
            //
            // labelCompoundEventTree
            //
            resources.ApplyResources(labelCompoundEventTree, "labelCompoundEventTree");
            labelCompoundEventTree.Name = "labelCompoundEventTree";
            //
            // conditionTree
            //
            resources.ApplyResources(conditionTree, "conditionTree");
            conditionTree.Name = "conditionTree";
            override2.SelectionType = SelectType.Extended;
            conditionTree.Override = override2;
            conditionTree.AfterActivate += OnConditionTreeAfterActivate;
            conditionTree.AfterSelect += OnConditionTreeAfterSelect;
            //
            // ultraGroupBox2
            //
            resources.ApplyResources(ultraGroupBox2, "ultraGroupBox2");
            appearance2.BackColor = SystemColors.Control;
            ultraGroupBox2.Appearance = appearance2;
            ultraGroupBox2.Controls.Add(ultraTreeStates);
            ultraGroupBox2.Controls.Add(label4);
            ultraGroupBox2.Controls.Add(objectCaptionLabel);
            ultraGroupBox2.Controls.Add(ultraTreeObjects);
            ultraGroupBox2.Name = "ultraGroupBox2";
            //
            // label4
            //
            label4.BackColor = Color.Transparent;
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            //
            // objectCaptionLabel
            //
            objectCaptionLabel.BackColor = Color.Transparent;
            resources.ApplyResources(objectCaptionLabel, "objectCaptionLabel");
            objectCaptionLabel.Name = "objectCaptionLabel";
            //
            // ultraTreeObjects
            //
            resources.ApplyResources(ultraTreeObjects, "ultraTreeObjects");
            ultraTreeObjects.Name = "ultraTreeObjects";
            override3.NodeStyle = NodeStyle.CheckBox;
            ultraTreeObjects.Override = override3;
            ultraTreeObjects.AfterCheck += OnUltraTreeObjectsAfterCheck;
            //
            // btnCancel
            //
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            //
            // btnOk
            //
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.Name = "btnOk";
            btnOk.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            btnOk.Click += BtnOkClick;
            //
            // eventName
            //
            resources.ApplyResources(eventName, "eventName");
            eventName.Name = "eventName";
            //
            // label2
            //
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            //
            // createCompoundEventDlgFillPanel
            //
            createCompoundEventDlgFillPanel.Controls.Add(filterTextBox1);
            createCompoundEventDlgFillPanel.Controls.Add(eventName);
            createCompoundEventDlgFillPanel.Controls.Add(ultraGroupBox2);
            createCompoundEventDlgFillPanel.Controls.Add(ultraGroupBox1);
            createCompoundEventDlgFillPanel.Controls.Add(label2);
            createCompoundEventDlgFillPanel.Controls.Add(btnCancel);
            createCompoundEventDlgFillPanel.Controls.Add(btnOk);
            createCompoundEventDlgFillPanel.Cursor = Cursors.Default;
            resources.ApplyResources(createCompoundEventDlgFillPanel, "createCompoundEventDlgFillPanel");
            createCompoundEventDlgFillPanel.Name = "createCompoundEventDlgFillPanel";
            //
            // _CreateCompoundEventDlg_Toolbars_Dock_Area_Left
            //
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(229, 229, 215);
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(_CreateCompoundEventDlg_Toolbars_Dock_Area_Left, "_CreateCompoundEventDlg_Toolbars_Dock_Area_Left");
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Left.Name = "_CreateCompoundEventDlg_Toolbars_Dock_Area_Left";
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Left.ToolbarsManager = toolBar;
            //
            // toolBar
            //
            toolBar.DesignerFlags = 1;
            toolBar.DockWithinContainer = this;
            toolBar.DockWithinContainerBaseType = typeof(Form);
            toolBar.LockToolbars = true;
            toolBar.MenuAnimationStyle = MenuAnimationStyle.Slide;
            toolBar.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
            toolBar.ShowFullMenusDelay = 500;
            toolBar.Style = ToolbarStyle.Office2003;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            buttonTool2.InstanceProps.IsFirstInGroup = true;
            controlContainerTool1.ControlName = "filterTextBox1";
            controlContainerTool1.InstanceProps.Width = 208;
            ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] { buttonTool1, buttonTool2, buttonTool3, buttonTool4, labelTool1, controlContainerTool1 });
            ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            resources.ApplyResources(ultraToolbar1, "ultraToolbar1");
            toolBar.Toolbars.AddRange(new UltraToolbar[] { ultraToolbar1 });
            toolBar.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            toolBar.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            toolBar.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            resources.ApplyResources(buttonTool5.SharedPropsInternal, "buttonTool5.SharedPropsInternal");
            buttonTool5.ForceApplyResources = "SharedPropsInternal";
            resources.ApplyResources(buttonTool6.SharedPropsInternal, "buttonTool6.SharedPropsInternal");
            buttonTool6.ForceApplyResources = "SharedPropsInternal";
            resources.ApplyResources(buttonTool7.SharedPropsInternal, "buttonTool7.SharedPropsInternal");
            buttonTool7.ForceApplyResources = "SharedPropsInternal";
            resources.ApplyResources(buttonTool8.SharedPropsInternal, "buttonTool8.SharedPropsInternal");
            buttonTool8.ForceApplyResources = "SharedPropsInternal";
            controlContainerTool2.ControlName = "filterTextBox1";
            resources.ApplyResources(controlContainerTool2.SharedPropsInternal, "controlContainerTool2.SharedPropsInternal");
            controlContainerTool2.SharedPropsInternal.Width = 208;
            controlContainerTool2.ForceApplyResources = "SharedPropsInternal";
            labelTool2.SharedPropsInternal.Spring = true;
            toolBar.Tools.AddRange(new ToolBase[] { buttonTool5, buttonTool6, buttonTool7, buttonTool8, controlContainerTool2, labelTool2 });
            toolBar.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            toolBar.UseLargeImagesOnToolbar = true;
            toolBar.ToolClick += OnToolBarClick;
            //
            // _CreateCompoundEventDlg_Toolbars_Dock_Area_Right
            //
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(229, 229, 215);
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(_CreateCompoundEventDlg_Toolbars_Dock_Area_Right, "_CreateCompoundEventDlg_Toolbars_Dock_Area_Right");
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Right.Name = "_CreateCompoundEventDlg_Toolbars_Dock_Area_Right";
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Right.ToolbarsManager = toolBar;
            //
            // _CreateCompoundEventDlg_Toolbars_Dock_Area_Top
            //
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(229, 229, 215);
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(_CreateCompoundEventDlg_Toolbars_Dock_Area_Top, "_CreateCompoundEventDlg_Toolbars_Dock_Area_Top");
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Top.Name = "_CreateCompoundEventDlg_Toolbars_Dock_Area_Top";
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Top.ToolbarsManager = toolBar;
            //
            // _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom
            //
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(229, 229, 215);
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            resources.ApplyResources(_CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom, "_CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom");
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom.Name = "_CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom";
            _CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom.ToolbarsManager = toolBar;
            //
            // CreateCompoundEventDlg
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(createCompoundEventDlgFillPanel);
            Controls.Add(_CreateCompoundEventDlg_Toolbars_Dock_Area_Left);
            Controls.Add(_CreateCompoundEventDlg_Toolbars_Dock_Area_Right);
            Controls.Add(_CreateCompoundEventDlg_Toolbars_Dock_Area_Bottom);
            Controls.Add(_CreateCompoundEventDlg_Toolbars_Dock_Area_Top);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CreateCompoundEventDlg";
            ((System.ComponentModel.ISupportInitialize)ultraTreeStates).EndInit();
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox1).EndInit();
            ultraGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)conditionTree).EndInit();
            ((System.ComponentModel.ISupportInitialize)ultraGroupBox2).EndInit();
            ultraGroupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ultraTreeObjects).EndInit();
            createCompoundEventDlgFillPanel.ResumeLayout(false);
            createCompoundEventDlgFillPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)toolBar).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// OK button click handler, saves the compound event and provides the saved device DO via NewCompoundEventDeviceDo.
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            // Trimming first means a name of only spaces becomes empty and is rejected below.
            eventName.Text = eventName.Text.Trim();
            // do some validation and close the dialog
            if (eventName.Text.Length < 1)
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowError(Resource.NoBlankNamesAllowed);
                // Clears the box so the user starts from an empty name after the error.
                eventName.Clear();
                eventName.Focus();
                return;
            }
            var compEvent = model.CompoundEvent;
            // The duplicate check runs only for a new event or a changed name, so keeping an
            // existing event's own name does not match itself.
            if (createMode || compEvent.Name != eventName.Text)
            {
                if (accessor.ExistsCompoundName(eventName.Text))
                {
                    Ixdalin.HostApplication.GuiHost.MessageBox.ShowError(Resource.DuplicateName);
                    eventName.Focus();
                    return;
                }
            }

            // In create mode the model name is the default name, so the flag is set only when the
            // user typed something else.
            if (compEvent.Name != eventName.Text)
            {
                CompoundEventNameChanged = true;
                NewCompoundEventName = eventName.Text;
            }

            compEvent.Name = eventName.Text;
            // Saves the event and keeps the returned device data object for the caller.
            // DialogResult becomes OK only on this path; Cancel gets its result from the designer.
            NewCompoundEventDeviceDo = accessor.SaveCompoundEvent(compEvent);
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Acts only on single selections of typed, non-root nodes. It updates the model's current
        /// event item and selected object key, then reloads the object tree for that key.
        /// </summary>
        private void OnUltraTreeStatesAfterSelect(object sender, SelectEventArgs e)
        {
            if (e.NewSelections.Count != 1)
            {
                return;
            }

            var ultraTree = (UltraTree)sender;
            if (ultraTree == null || ultraTree.SelectedNodes.Count < 1)
            {
                return;
            }

            // Keeps the active node in step with the selection, because its FullPath becomes part
            // of the event item and the key.
            ultraTree.ActiveNode = ultraTree.SelectedNodes[0];

            var eventTreeNode = e.NewSelections[0].Tag as BaseNode;

            // Root nodes and untagged nodes carry no state, so selecting them changes nothing.
            if (eventTreeNode == null || eventTreeNode is RootNode)
            {
                return;
            }

            var stateNode = eventTreeNode as StateValueNode;
            var localStateInfo = new StateInfo();

            if (stateNode != null)
            {
                localStateInfo.StateChangeEvent = stateNode.EventTypeDO.Name;
                localStateInfo.StateValue = stateNode.StateCondition;
                selectedStateCondition = localStateInfo;
            }


            var eventNode = eventTreeNode as EventNode;
            // Continues only when the node is an EventNode and localStateInfo was filled from a
            // StateValueNode above; the device type comes from Type.GetType on the event type's
            // DeviceDataObject string.
            if (eventNode != null && localStateInfo.IsValid())
            {
                model.SetCurrentEventItem(selectedStateCondition.StateChangeEvent, selectedStateCondition.StateValue, ultraTree.ActiveNode.FullPath, Type.GetType(eventNode.EventTypeDO.DeviceDataObject));

                var key = new ObjectItemKey(selectedStateCondition.StateChangeEvent, selectedStateCondition.StateValue, Type.GetType(eventNode.EventTypeDO.DeviceDataObject), ultraTree.ActiveNode.FullPath);
                model.SelectedObjectItem = key;
                UpdateObjectTree(key);

                // The Switch tool is enabled only while at least one object of the new state is
                // checked.
                OnToolSwitchConditionsEnabled(ObjectTreeHasCheckedItems());
            }
        }

        /// <summary>
        /// Object items are fetched from the accessor once per key and cached in the model; later
        /// calls reuse the cache and only reapply the filter and sorting.
        /// </summary>
        private void UpdateObjectTree(ObjectItemKey key)
        {
            if (!model.AreObjectItemsAvailable(key))
            {
                var objectItems = accessor.GetObjectItems(key);
                model.AddObjectItems(key, objectItems);
            }

            var items = model.GetFilteredObjectItems(key);

            // Sets each item's Enabled flag for this key, which decides below whether its node is
            // checked.
            model.UpdateEnabledState(key, items);

            items.Sort(CompoundObjectItem.CompareByDisplayname);

            // The caption is built from the state value text, the number of items after filtering
            // and the number before filtering.
            objectCaptionLabel.Text = string.Format(Resource.IDS_OBJECT_TREE_HEADING, CompoundEventModel.GetStateValueText(key.StatePath), items.Count, model.NumberOfUnfilteredObjects(key));

            // The object tree is rebuilt completely, with node keys from the object ids and Tags
            // holding the CompoundObjectItem that AfterCheck reads back.
            ultraTreeObjects.Nodes.Clear();
            foreach (var obj in items)
            {
                var treeNode = new UltraTreeNode(obj.ObjectId.ToString(), obj.DisplayName);
                treeNode.Tag = obj;
                treeNode.CheckedState = obj.Enabled ? CheckState.Checked : CheckState.Unchecked;
                treeNode.Enabled = true;

                ultraTreeObjects.Nodes.Add(treeNode);
            }
        }

        /// <summary>
        /// Only top-level nodes are checked, which is all UpdateObjectTree creates; an empty tree
        /// returns false.
        /// </summary>
        private bool ObjectTreeHasCheckedItems()
        {
            foreach (var treeNode in ultraTreeObjects.Nodes)
            {
                if (treeNode.CheckedState == CheckState.Checked)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns each check change into a model change for the current event item: unchecking
        /// removes the object's item and checking adds it with the And object operator. It then
        /// refreshes the condition tree unless a bulk Select All or Clear All is running.
        /// </summary>
        private void OnUltraTreeObjectsAfterCheck(object sender, NodeEventArgs e)
        {
            var compoundEventObject = e.TreeNode.Tag as CompoundObjectItem;
            if (compoundEventObject == null)
            {
                return;
            }


            EventKey key = model.GetCurrentEventItem();

            if (key == null)
            {
                // A check change needs a current event item, set by selecting a state or a
                // condition.
                throw new InvalidOperationException("currentEventItem is not available");
            }
            if (e.TreeNode.CheckedState == CheckState.Unchecked)
            {
                // Removal passes an empty display name, while adding below passes the object's
                // display name.
                model.RemoveItem(new CompoundEventItem(key.StateName, key.StateValue, key.StatePath, compoundEventObject.ObjectId, compoundEventObject.DataType, string.Empty));
            }
            else
            {
                model.AddItem(new CompoundEventItem(key.StateName, key.StateValue, key.StatePath, compoundEventObject.ObjectId, compoundEventObject.DataType, compoundEventObject.DisplayName), ObjectOperator.And);
            }

            bool compositeNodeSelected = false;

            // Select All and Clear All set this flag to false while changing many nodes, and then
            // refresh the tree once themselves.
            if (updateConditionTree)
            {
                model.SortItems();

                // check if *any* objects are still checked
                if (!ObjectTreeHasCheckedItems())
                {
                    conditionTreeController.SelectSingleNode(model.CompoundEvent);
                    compositeNodeSelected = true;
                }

                conditionTreeController.Update();
                conditionTree.ExpandAll();
            }

            if (!compositeNodeSelected)
            {
                // AfterActivate is detached during this programmatic selection, so it does not
                // call SelectCondition and rebuild ultraTreeObjects from inside that tree's own
                // check event.
                conditionTree.AfterActivate -= OnConditionTreeAfterActivate;
                CompoundEventCondition mdl = model.GetCurrentConditionItem();
                var node = conditionTreeController.SelectSingleNode(new ObjectOperationTreeNode(mdl));
                conditionTree.AfterActivate += OnConditionTreeAfterActivate;

                // No operation node for the current condition means there is nothing whose object
                // operator can be switched.
                if (node == null)
                {
                    OnToolSwitchConditionsEnabled(false);
                    return;
                }

                OnToolSwitchConditionsEnabled(true);
            }
        }

        /// <summary>
        /// Sets every top-level node to the same check state; the model follows through
        /// OnUltraTreeObjectsAfterCheck as the states change.
        /// </summary>
        private void CheckTreeObjects(bool check)
        {
            foreach (var treeNode in ultraTreeObjects.Nodes)
            {
                treeNode.CheckedState = check ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Wires the context-menu events, sorts the model, builds the controller with its
        /// providers, and adds the compound event as the single root.
        /// </summary>
        private void CreateConditionTree()
        {
            var provider = new ConditionTreeMenuProvider();
            provider.RemoveObject   += OnMenuProviderRemoveObject;
            provider.RemoveCondition += OnMenuProviderRemoveCondition;
            provider.ConditionOperatorChanged += OnMenuProviderConditionOperatorChanged;
            provider.ObjectOperatorChanged += OnMenuProviderObjectOperatorChanged;

            model.SortItems();

            conditionTreeController = new UltraTreeController(conditionTree);

            conditionTreeController.ChildrenProvider   = new ConditionTreeChildrenProvider();
            conditionTreeController.CaptionProvider    = new ConditionTreeCaptionProvider();
            conditionTreeController.ImageProvider      = new ConditionTreeImageProvider();
            // The menu provider is wrapped by AreaServiceAccessor.Decorate; ClearEventHandlers
            // unwraps it through IMenuProviderWrapper to detach these handlers.
            conditionTreeController.MenuProvider       = AreaServiceAccessor.Decorate(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventsDevices, provider);
            conditionTreeController.SelectTypeProvider = new ConditionTreeSelectTypeProvider();
            conditionTreeController.ExpandOnNodeAdd = true;
            // New nodes are not selected automatically, so Update() leaves selection to the code
            // that calls it.
            conditionTreeController.AutoSelectNewNodes = false;

            var node = conditionTreeController.CreateNewNode(model.CompoundEvent);
            conditionTreeController.AddRoot(node);
            conditionTree.ExpandAll();
        }

        /// <summary>
        /// Sets the chosen object operator on the condition, rebuilds the tree, then reselects the
        /// operation node by path. The active node and its parent must exist here.
        /// </summary>
        void OnMenuProviderObjectOperatorChanged(object sender, ObjectOperatorArgs e)
        {
            model.SetObjectOperation(e.RelatedCondition.StateName, e.RelatedCondition.StateValue, e.RelatedCondition.StatePath, e.NewOperator);
            model.SortItems();

            var activatedPath = conditionTree.ActiveNode.Parent.FullPath;
            // The operation node's caption changes with the operator, so its new path is the
            // parent's path plus the new operator text, for example Root\Cond becomes
            // Root\Cond\<text>.
            activatedPath = activatedPath + "\\"
                            + ConditionTreeCaptionProvider.ObjectOperationText(e.NewOperator);

            conditionTreeController.Update();

            conditionTree.SelectedNodes.Clear();
            var selectedNode = TreeHelper.SelectNode(conditionTree, activatedPath);
            selectedNode.Selected = true;

            conditionTree.ExpandAll();
        }

        /// <summary>
        /// Changes the operator that combines all conditions, then re-sorts and rebuilds the tree.
        /// </summary>
        void OnMenuProviderConditionOperatorChanged(object sender, ConditionOperatorArgs e)
        {
            model.SetConditionOperation(e.NewOperator);
            model.SortItems();
            conditionTreeController.Update();
            conditionTree.ExpandAll();
        }

        void OnMenuProviderRemoveCondition(object sender, RemoveConditionArgs e)
        {
            // The condition is identified by state name, state value and device type.
            model.RemoveCondition(e.Condition.StateName, e.Condition.StateValue, e.Condition.Key.DeviceType);

            model.SortItems();
            var key = model.SelectedObjectItem;
            // Reloads the object tree for the selected key so its checkboxes reflect the removal.
            UpdateObjectTree(key);
            conditionTreeController.Update();
            conditionTree.ExpandAll();
        }

        /// <summary>
        /// Removes one object from a condition, then refreshes both trees in the same order as
        /// condition removal.
        /// </summary>
        void OnMenuProviderRemoveObject(object sender, RemoveObjectArgs e)
        {
            var condition = e.Condition;
            model.RemoveItem(new CompoundEventItem(condition.StateName, condition.StateValue, condition.StatePath, e.Object.Id, e.Object.DataObjectType, ""));

            model.SortItems();
            var key = model.SelectedObjectItem;
            UpdateObjectTree(key);
            conditionTreeController.Update();
            conditionTree.ExpandAll();
        }

        /// <summary>
        /// Target of the Remove tool: a condition with some of its objects, a set of whole
        /// conditions, or nothing. IsNull is true only when neither array is set. TryGetObjects
        /// depends on the condition, so objects with a null condition report non-null yet are
        /// returned by neither Try method.
        /// </summary>
        private class RemoveItems
        {
            private CompoundEventCondition condition;
            private CompoundEventObject[] objects;

            private CompoundEventCondition[] eventConditions;

            public RemoveItems()
            {
                condition = null;
                objects = null;
                eventConditions = null;
            }

            public RemoveItems(CompoundEventCondition condition, CompoundEventObject[] objects)
            {
                this.condition = condition;
                this.objects = objects;
                eventConditions = null;
            }

            public RemoveItems(CompoundEventCondition[] conditions)
            {
                condition = null;
                objects = null;
                eventConditions = conditions;
            }

            public bool IsNull()
            {
                return eventConditions == null && objects == null;
            }

            public bool TryGetObjects(out CompoundEventCondition eventCondition, out CompoundEventObject[] eventObjects)
            {
                if (condition != null)
                {
                    eventCondition = condition;
                    eventObjects = objects;
                    return true;
                }

                eventCondition = null;
                eventObjects = null;
                return false;
            }

            public bool TryGetConditions(out CompoundEventCondition[] conditions)
            {
                if (eventConditions != null)
                {
                    conditions = eventConditions;

                    return true;
                }

                conditions = null;
                return false;
            }
        }

        /// <summary>
        /// Target of the Switch tool: either the compound flag or one condition. ChangeItem(false)
        /// is the empty value for which IsNull is true.
        /// </summary>
        private class ChangeItem
        {
            private CompoundEventCondition condition;
            private bool isCompoundCondition;


            public ChangeItem(bool isCompoundCondition)
            {
                condition = null;
                this.isCompoundCondition = isCompoundCondition;
            }

            public ChangeItem(CompoundEventCondition condition)
            {
                this.condition = condition;
                isCompoundCondition = false;
            }

            public bool IsNull()
            {
                return !isCompoundCondition && condition == null;
            }

            public bool IsCompound()
            {
                return isCompoundCondition;
            }

            public bool IsCondition()
            {
                return condition != null;
            }

            public CompoundEventCondition Condition()
            {
                return condition;
            }
        }


        /// <summary>
        /// Handles a changed selection in the condition tree.
        /// </summary>
        /// <remarks>
        /// Updates the items offered for removal and for switching operations.
        ///</remarks>
        /// <param name="sender">sender of the event.</param>
        /// <param name="e">contains state informations.</param>
        private void OnConditionTreeAfterSelect(object sender, SelectEventArgs e)
        {
            // Resets both tools before scanning, so a selection with nothing removable or
            // switchable leaves them disabled.
            OnToolRemoveEnabled(new RemoveItems());
            selectedChangeItem = new ChangeItem(false);
            OnToolSwitchConditionsEnabled(false);

            var removeConditions = new List<CompoundEventCondition>();

            var removeObjects = new List<CompoundEventObject>();
            CompoundEventCondition customEventCondition = null;

            // The compound root enables switching the condition operator, condition nodes collect
            // conditions, and object nodes collect objects. An operation node makes its condition
            // the switch target; a later node in the selection replaces an earlier target.
            foreach (UltraTreeNode node in e.NewSelections)
            {
                if (node.Tag is CompoundEvent)
                {
                    selectedChangeItem = new ChangeItem(true);
                    OnToolSwitchConditionsEnabled(true);
                    continue;
                }

                if (node.Tag is CompoundEventCondition)
                {
                    var condition = (CompoundEventCondition)node.Tag;
                    removeConditions.Add(condition);
                    continue;
                }

                if (node.Tag is CompoundEventObjectTag)
                {
                    var objTag = (CompoundEventObjectTag)node.Tag;
                    // Keeps the condition of the last object node seen; the collected objects are
                    // removed under that condition's state.
                    customEventCondition = objTag.Condition;
                    removeObjects.Add(objTag.EventObject);
                    continue;
                }

                if (node.Tag is ObjectOperationTreeNode)
                {
                    var operationTag = (ObjectOperationTreeNode)node.Tag;
                    var condition = operationTag.Condition;
                    selectedChangeItem = new ChangeItem(condition);
                    OnToolSwitchConditionsEnabled(true);
                }

            }

            // Conditions take precedence over objects: selecting one condition and two objects
            // makes Remove act on the condition alone.
            if (removeConditions.Count > 0)
            {
                OnToolRemoveEnabled(new RemoveItems(removeConditions.ToArray()));
            }
            else if (removeObjects.Count > 0)
            {
                OnToolRemoveEnabled(new RemoveItems(customEventCondition, removeObjects.ToArray()));
            }

            removeConditions.Clear();
            removeObjects.Clear();
        }

        /// <summary>
        /// Condition, operation and object nodes each resolve to their condition, which then drives
        /// the state and object trees; other tags, such as the compound root, are ignored.
        /// </summary>
        private void OnConditionTreeAfterActivate(object sender, NodeEventArgs e)
        {
            if (e.TreeNode.Tag is CompoundEventCondition)
            {
                var condition = (CompoundEventCondition)e.TreeNode.Tag;
                SelectCondition(condition);
                return;
            }
            if (e.TreeNode.Tag is ObjectOperationTreeNode)
            {
                var operationTag = (ObjectOperationTreeNode)e.TreeNode.Tag;
                var condition = operationTag.Condition;
                SelectCondition(condition);
                return;
            }
            if (e.TreeNode.Tag is CompoundEventObjectTag)
            {
                var objTag = (CompoundEventObjectTag)e.TreeNode.Tag;
                var condition = objTag.Condition;
                SelectCondition(condition);
            }
        }

        /// <summary>
        /// Makes the condition current in the model, finds its state-value node in the state tree,
        /// expands only the path to it, selects it, and reloads the object tree for the resulting
        /// key.
        /// </summary>
        private void SelectCondition(CompoundEventCondition item)
        {
            if (item == null)
            {
                return;
            }

            model.SetCurrentEventItem(item.Key);

            try
            {
                // Repaints of both trees are suspended; the finally block resumes them, including
                // on the early return when no path is found.
                ultraTreeStates.BeginUpdate();
                ultraTreeObjects.BeginUpdate();

                // The search starts from the Tag of the first root node.
                var path = FindEventStateValueNode(ultraTreeStates.Nodes[0].Tag, item);

                if (path == null)
                {
                    return;
                }

                ultraTreeStates.CollapseAll();

                foreach (var node in path)
                {
                    eventTreeController.UltraTreeController.Expand(node);
                }

                // The found path always ends with the matching StateValueNode.
                var stateValueNode = (StateValueNode)path.Last();

                var selectedStateNode = eventTreeController.UltraTreeController.SelectSingleNode(stateValueNode);
                if (selectedStateNode != null)
                {
                    // The key uses the selected node's Path, so it points at the node just
                    // selected in the state tree.
                    var objectItemKey = new ObjectItemKey(item.Key.StateName, item.Key.StateValue, Type.GetType(stateValueNode.EventTypeDO.DeviceDataObject), selectedStateNode.Path);
                    model.SelectedObjectItem = objectItemKey;
                    UpdateObjectTree(objectItemKey);
                }
            }
            finally
            {
                ultraTreeStates.EndUpdate();
                ultraTreeObjects.EndUpdate();
            }
        }

        /// <summary>
        /// Depth-first search over the controller's children provider. A child matches on event
        /// name, state value and device type, and the result lists the nodes from root down to the
        /// match. With R → E → S matching, the call on E returns [E, S] and R prefixes itself to
        /// give [R, E, S]; no match returns null.
        /// </summary>
        private object[] FindEventStateValueNode(object root, CompoundEventCondition conditionToFind)
        {
            foreach (var child in eventTreeController.UltraTreeController.ChildrenProvider.Children(root))
            {
                var stateValueNode = child as StateValueNode;
                if (stateValueNode != null)
                {
                    if (stateValueNode.EventTypeDO.Name == conditionToFind.StateName
                     && stateValueNode.StateCondition == conditionToFind.StateValue
                     && Type.GetType(stateValueNode.EventTypeDO.DeviceDataObject) == conditionToFind.Key.DeviceType)
                    {
                        return new[] {root, stateValueNode};
                    }
                }
                var path = FindEventStateValueNode(child, conditionToFind);
                if (path != null)
                {
                    return new[] {root}.Concat(path).ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Needs toolBar from InitializeComponent. Images and tooltips are set by the designer's
        /// tool keys, Remove and Switch start disabled, and Select All and Clear All depend only on
        /// the area restriction.
        /// </summary>
        private void InitializeTools()
        {
            ToolbarHelper.Init(toolBar);

            toolBar.Tools["ToolRemove"].SharedProps.AppearancesSmall.Appearance.Image       = Resource.Delete_24;
            toolBar.Tools["ToolSelectAll"].SharedProps.AppearancesSmall.Appearance.Image    = Resource.SelectAll_24;
            toolBar.Tools["ToolClearAll"].SharedProps.AppearancesSmall.Appearance.Image     = Resource.ClearAll_24;
            toolBar.Tools["ToolSwitchConditions"].SharedProps.AppearancesSmall.Appearance.Image   = Resource.SwitchConditions_24;
            toolBar.Tools["ToolRemove"].SharedProps.ToolTipText                             = Resource.ToolTipRemove;
            toolBar.Tools["ToolSelectAll"].SharedProps.ToolTipText                          = Resource.ToolTipSelectAll;
            toolBar.Tools["ToolClearAll"].SharedProps.ToolTipText                           = Resource.ToolTipClearAll;
            toolBar.Tools["ToolSwitchConditions"].SharedProps.ToolTipText                         = Resource.ToolTipSwitchConditions;
            toolBar.Tools["ToolText"].SharedProps.Spring                                    = true;
            toolBar.ToolbarSettings.PaddingRight                                            = 10;

            OnToolRemoveEnabled(new RemoveItems());
            selectedChangeItem = new ChangeItem(false);
            OnToolSwitchConditionsEnabled(false);
            OnToolSelectClearAllEnabled();
        }

        /// <summary>
        /// Static, so ClearTools calls from all instances of this dialog run one at a time.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Runs its body at most once per dialog. It sets disposed, detaches handlers before
        /// disposing the controls they reference, disposes tool images and appearances, and then
        /// disposes and nulls the toolbar, the trees and the controllers.
        /// </summary>
        private void ClearTools()
        {
            lock (syncRoot)
            {
                if (disposed || toolBar == null || toolBar.Tools == null)
                {
                    return;
                }
                disposed = true;
                ClearEventHandlers();
                foreach (var tool in toolBar.Tools)
                {
                    if (tool.SharedProps.AppearancesSmall != null && tool.SharedProps.AppearancesSmall.Appearance != null)
                    {
                        if (!tool.SharedProps.AppearancesSmall.Appearance.Disposed)
                        {
                            // Images assigned in InitializeTools are disposed here when they
                            // implement IDisposable, before their appearance is disposed.
                            var dummy = tool.SharedProps.AppearancesSmall.Appearance.Image as IDisposable;
                            if (dummy != null)
                            {
                                dummy.Dispose();
                                tool.SharedProps.AppearancesSmall.Appearance.Image = null;
                            }
                            tool.SharedProps.AppearancesSmall.Appearance.Dispose();
                            tool.SharedProps.AppearancesSmall.Appearance = null;
                        }

                        if (!tool.SharedProps.Disposed)
                        {
                            tool.SharedProps.Dispose();
                        }
                    }
                }

                // Tools are cleared only after their shared properties have been disposed in the
                // loop.
                toolBar.Tools.Clear();
                toolBar.Dispose();
                toolBar = null;
                ultraTreeStates.Nodes.Dispose();
                ultraTreeStates.Dispose();
                ultraTreeStates = null;
                ultraTreeObjects.Nodes.Dispose();
                ultraTreeObjects.Dispose();
                ultraTreeObjects = null;
                conditionTree.Nodes.Dispose();
                conditionTree.Dispose();
                conditionTree = null;
                conditionTreeController = null;
                eventTreeController = null;
            }
        }

        /// <summary>
        /// Drops all references and resets the result properties, so after disposal the dialog
        /// reports no rename and no saved device.
        /// </summary>
        private void ClearProperties()
        {
            if (filterTextBox1 != null)
            {
                filterTextBox1.FilterFactory = null;
                filterTextBox1.RecentList = null;
            }

            selectedRemoveItems = null;
            selectedChangeItem = null;
            selectedStateCondition = null;

            CompoundEventNameChanged = false;
            NewCompoundEventName = null;
            NewCompoundEventDeviceDo = null;

            if (model != null)
            {
                model.ClearObjectItems();
                model.ClearCompoundEvent();
                model = null;
            }
            accessor = null;
        }

        /// <summary>
        /// Undoes every subscription made in InitializeComponent, CreateConditionTree and
        /// EnableFilterTextBox. The menu provider cast expects the wrapper returned by
        /// AreaServiceAccessor.Decorate around a ConditionTreeMenuProvider and throws
        /// InvalidCastException for any other type.
        /// </summary>
        private void ClearEventHandlers()
        {
            toolBar.ToolClick -= OnToolBarClick;
            ultraTreeStates.AfterSelect -= OnUltraTreeStatesAfterSelect;
            conditionTree.AfterActivate -= OnConditionTreeAfterActivate;
            conditionTree.AfterSelect -= OnConditionTreeAfterSelect;
            ultraTreeObjects.AfterCheck -= OnUltraTreeObjectsAfterCheck;

            btnOk.Click -= BtnOkClick;

            if (conditionTreeController != null && conditionTreeController.MenuProvider != null)
            {
                var tmpProvider = (ConditionTreeMenuProvider)((IMenuProviderWrapper)conditionTreeController.MenuProvider).WrappedMenuProvider;

                tmpProvider.RemoveObject -= OnMenuProviderRemoveObject;
                tmpProvider.RemoveCondition -= OnMenuProviderRemoveCondition;
                tmpProvider.ConditionOperatorChanged -= OnMenuProviderConditionOperatorChanged;
                tmpProvider.ObjectOperatorChanged -= OnMenuProviderObjectOperatorChanged;
            }

            filterTextBox1.FilterChanged -= OnFilterChanged;
        }

        /// <summary>
        /// Disposes the designer's component container created in InitializeComponent.
        /// </summary>
        private void ClearComponents()
        {
           if (components != null)
           {
                components.Dispose();
           }
        }

        /// <summary>
        /// The clean-up runs only while disposed is false; ClearTools sets it, so a repeated
        /// Dispose goes straight to the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                ClearTools();
                ClearProperties();
                ClearComponents();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Set to true only inside ClearTools.
        /// </summary>
        private bool disposed = false;

        #region ToolBarItemEvents

        /// <summary>
        /// Stores the new target; the tool is enabled only for a non-empty target while the
        /// EventsDevices area is not restricted.
        /// </summary>
        private void OnToolRemoveEnabled(RemoveItems items)
        {
            selectedRemoveItems = items;
            toolBar.Tools["ToolRemove"].SharedProps.Enabled = items.IsNull() == false && !AreaServiceAccessor.IsRestricted(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventsDevices);
        }

        private void OnToolSwitchConditionsEnabled(bool enabled)
        {
            // Even a requested enable is overridden when the EventsDevices area is restricted.
            toolBar.Tools["ToolSwitchConditions"].SharedProps.Enabled = enabled & !AreaServiceAccessor.IsRestricted(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventsDevices);
        }

        private void OnToolSelectClearAllEnabled()
        {
            toolBar.Tools["ToolSelectAll"].SharedProps.Enabled = !AreaServiceAccessor.IsRestricted(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventsDevices);
            toolBar.Tools["ToolClearAll"].SharedProps.Enabled = !AreaServiceAccessor.IsRestricted(Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions.AreasEnum.EventsDevices);
        }

        /// <summary>
        /// Dispatches by the designer's tool keys; other tools, such as the text label and the
        /// filter container, are ignored.
        /// </summary>
        private void OnToolBarClick(object sender, ToolClickEventArgs e)
        {
            if (e.Tool.Key == "ToolRemove")
            {
                OnToolRemoveClick(sender, e);
            }
            else if (e.Tool.Key == "ToolSelectAll")
            {
                OnToolSelectAllClick(sender, e);
            }
            else if (e.Tool.Key == "ToolClearAll")
            {
                OnToolClearAllClick(sender, e);
            }
            else if (e.Tool.Key == "ToolSwitchConditions")
            {
                OnToolSwitchConditionsClick(sender, e);
            }
        }

        private void OnToolSwitchConditionsClick(object sender, EventArgs e)
        {
            ToolChangeOperation();
        }

        /// <summary>
        /// Switches the condition operator for the compound root, or the object operator for one
        /// condition. The tree is then re-sorted and rebuilt, and an operation node is reselected
        /// by the path its new caption gives.
        /// </summary>
        private void ToolChangeOperation()
        {
            if (selectedChangeItem.IsNull())
            {
                return;
            }

            string activatedPath = null;

            if (selectedChangeItem.IsCompound())
            {
                model.SwitchConditionOperation();
            }
            else if (selectedChangeItem.IsCondition())
            {
                var condition = selectedChangeItem.Condition();

                ObjectOperator newOperator;
                var success = model.SwitchObjectOperation(condition.StateName, condition.StateValue, condition.StatePath, out newOperator);
                if (!success)
                {
                    // The chosen condition must still exist in the model; if it does not, the
                    // switch throws.
                    throw new InvalidOperationException("condition not found for " + condition.StatePath);
                }

                // Needs an active node with a parent, as in OnMenuProviderObjectOperatorChanged.
                activatedPath = conditionTree.ActiveNode.Parent.FullPath;
                activatedPath = activatedPath + "\\"
                                + ConditionTreeCaptionProvider.ObjectOperationText(newOperator);
            }

            model.SortItems();

            conditionTreeController.Update();

            if (activatedPath != null)
            {
                conditionTree.SelectedNodes.Clear();

                var selectedNode = TreeHelper.SelectNode(conditionTree, activatedPath);
                selectedNode.Selected = true;
            }

            conditionTree.ExpandAll();
        }

        /// <summary>
        /// Unchecks every object with per-node tree refreshes suppressed, then refreshes once;
        /// since no object is left checked, the compound root is selected.
        /// </summary>
        private void OnToolClearAllClick(object sender, EventArgs e)
        {
            updateConditionTree = false;
            CheckTreeObjects(false);
            updateConditionTree = true;

            if (conditionTreeController != null)
            {
                model.SortItems();
                // check if *any* objects are still checked
                if (!ObjectTreeHasCheckedItems())
                {
                    conditionTreeController.SelectSingleNode(model.CompoundEvent);
                }

                conditionTreeController.Update();
                conditionTree.ExpandAll();
            }
        }

        /// <summary>
        /// Checks every object with per-node refreshes suppressed, refreshes once, and then selects
        /// the deepest first-child node in the condition tree.
        /// </summary>
        private void OnToolSelectAllClick(object sender, EventArgs e)
        {
            updateConditionTree = false;
            CheckTreeObjects(true);
            updateConditionTree = true;

            if (conditionTreeController != null)
            {
                model.SortItems();
                conditionTreeController.Update();
                conditionTree.ExpandAll();
            }

            InitialSelectionOfStateTreeAndConditionTree();
        }

        /// <summary>
        /// Removes either the selected objects of one condition or whole conditions. If the model
        /// changed, it reloads the object tree and the condition tree, then clears the Remove
        /// target.
        /// </summary>
        private void OnToolRemoveClick(object sender, ToolClickEventArgs e)
        {
            if (selectedRemoveItems == null || selectedRemoveItems.IsNull())
            {
                return;
            }

            bool modelChanged = false;

            CompoundEventCondition eventCondition;
            CompoundEventObject[] eventObjects;
            if (selectedRemoveItems.TryGetObjects(out eventCondition, out eventObjects))
            {
                foreach (var obj in eventObjects)
                {
                    model.RemoveItem(new CompoundEventItem(eventCondition.StateName, eventCondition.StateValue, eventCondition.StatePath, obj.Id, obj.DataObjectType, ""));
                    modelChanged = true;
                }
            }
            else
            {
                CompoundEventCondition[] eventConditions;
                if (selectedRemoveItems.TryGetConditions(out eventConditions))
                {
                    foreach (var condition in eventConditions)
                    {
                        model.RemoveCondition(condition.StateName, condition.StateValue, condition.Key.DeviceType);

                        modelChanged = true;
                    }
                }
            }

            if (modelChanged)
            {
                model.SortItems();

                var key = model.SelectedObjectItem;
                UpdateObjectTree(key);
            }

            if (conditionTreeController != null & modelChanged)
            {
                conditionTreeController.Update();
                conditionTree.ExpandAll();
            }

            OnToolRemoveEnabled(new RemoveItems());

            // After the rebuild, the selection is restored by path: first the node now active,
            // then the node that was active before. When TreeHelper.SelectNode returns null,
            // InitialSelectionOfStateTreeAndConditionTree falls back to the deepest first-child
            // node.
            var oldActiveNode = conditionTree.ActiveNode;
            InitialSelectionOfStateTreeAndConditionTree(TreeHelper.SelectNode(conditionTree, conditionTree.ActiveNode.FullPath));
            InitialSelectionOfStateTreeAndConditionTree(TreeHelper.SelectNode(conditionTree, oldActiveNode.FullPath));
        }

        #endregion


        #region FilterTextBox

        /// <summary>
        /// Subscribes FilterChanged, which ClearEventHandlers detaches again.
        /// </summary>
        private void EnableFilterTextBox()
        {
            filterTextBox1.Enabled = true;
            filterTextBox1.NullText = Resource.DefaultFilterText;
            filterTextBox1.FilterChanged += OnFilterChanged;
        }

        /// <summary>
        /// Stores or clears the filter in the model, which applies it in GetFilteredObjectItems.
        /// The object tree is refreshed only when a state key has been selected, because there is
        /// no list to refresh before that.
        /// </summary>
        private void OnFilterChanged(object sender, FilterChangedEventArgs e)
        {
            IFilter filter;

            if (e.TryGetFilter(out filter))
            {
                model.SetFilter(filter);
            }
            else
            {
                model.ClearFilter();
            }

            var key = model.SelectedObjectItem;

            if (key != null)
                UpdateObjectTree(key);
        }
        #endregion
    }
}
