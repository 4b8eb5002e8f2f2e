/*
 * Implements a modal dialog that shows the logical tree of the latest object repository, so the
 * user can pick a node (usually a camera), search the tree by text and choose a panoramic preset.
 * Each new selection runs UpdateButtonStates, which enables OK from the image pane validator,
 * rebuilds the preset list from the camera's predefined positions, enables the preset group for
 * panoramic cameras and passes the linked object to the subclass. Subclasses choose which option
 * groups are shown and supply the stored preset number that SelectStoredPreset restores, so a
 * selection must be made before that call. OK closes the dialog only when VerifySelectedNode
 * agrees.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Gui;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Config.AlarmConfiguration.Resources;
using Ixdalin.Vms.Core;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Toolkit;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    public abstract class SelectContentDlg : IxdalinForm
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SelectContentDlg));

        /// <summary>
        /// Combo box entry for one preset; a null preset stands for the "none" entry, and ToString
        /// supplies the text that the sorted combo orders by.
        /// </summary>
        private class PresetItem
        {
            public PresetItem(PredefinedPositionDataObject position)
            {
                Preset = position;
            }

            internal PredefinedPositionDataObject Preset { get; }

            public override string ToString()
            {
                // Example: PosNr 3 named "Door" shows as "03: Door"; padding to two digits keeps
                // numbers below 100 in numeric order under text sorting.
                return Preset != null
                    ? string.Format("{0:D2}: {1}", Preset.PosNr, Preset.PosName)
                    : Resources.Resources.IDS_ITEM_VALUE_SCRIPT_NONE;
            }
        }

        /// <summary>
        /// Only used to fill the limit message; whether the limit is reached is decided by
        /// VerifyMaxPlayBackCameosReached.
        /// </summary>
        protected const int MaxPlayBackCameosCount = 1;

        private UltraTreeController logicalTreeController;
        private UltraButton btnOK;
        private UltraButton btnCancel;
        private UltraTree ultraTreeLogical;
        private Container components;

        private LogicalTreeSearch logicalTreeSearch;
        /// <summary>
        /// Handed to the tree controller to filter which nodes are shown.
        /// </summary>
        private readonly VisibilityProvider visibilityProvider;
        private FlowLayoutPanel flowLayoutPanel;
        protected UltraCheckEditor recordCamera;
        protected GroupBox alarmOptionGroupbox;
        private TextBox txtSearch;
        private UltraButton btnSearch;
        private GroupBox grpSearch;
        protected RadioButton rdbLive;
        protected RadioButton rdbPlayback;
        protected UltraCheckEditor ckbPauseInstantPlayback;
        protected UltraCheckEditor ckbLoopInstantPlayback;
        protected GroupBox grpOptions;
        private ComboBox PresetComboBox;
        private GroupBox panoramicPresetGroupBox;
        private UltraButton clearCell;

        protected abstract bool SupportsCameraOptions { get; }

        protected abstract bool SupportsAlarmCameraOptions { get; }

        protected abstract bool ProvidesNoCameraButton { get; }

        /// <summary>
        /// Update states of option group and clear cell group
        /// </summary>
        protected abstract void UpdateGroupsStates(object linkedObject);

        /// <summary>
        /// Returning false means there is nothing to restore; SelectStoredPreset also treats a
        /// number of 0 as no preset.
        /// </summary>
        protected abstract bool TryGetStoredPreset(out int presetNumber);

        /// <summary>
        /// LoadTree must run before UpdateButtonStates, which reads logicalTreeController.
        /// Overrides called from here run before the subclass constructor body, so they must not
        /// rely on fields set there. Design mode stops before the repository is touched.
        /// </summary>
        public SelectContentDlg(VisibilityProvider visibilityProvider)
        {
            InitializeComponent();
            if (DesignMode)
            {
                return;
            }

            this.visibilityProvider = visibilityProvider;
            // Prevents the dialog from shrinking below its designed size.
            MinimumSize = Size;

            LoadTree(ObjectRepositoryAccess.Latest);
            UpdateButtonStates();
            EnableCheckHandler(true);
            InitializeControlsVisibility();
        }

        /// <summary>
        /// Lets a subclass veto OK for the chosen node; the default accepts every node.
        /// </summary>
        protected virtual bool VerifySelectedNode(LogicalTreeNode logicalTreeNode)
        {
            return true;
        }

        /// <summary>
        /// The default never blocks playback.
        /// </summary>
        protected virtual bool VerifyMaxPlayBackCameosReached()
        {
            return false;
        }

        /// <summary>
        /// Reads the first selected GUI node; returns null when nothing is selected or its Tag is
        /// not a LogicalTreeNode. Setting null clears the selection; setting a node expands its
        /// ancestor path and selects it, and does nothing if the expansion fails.
        /// </summary>
        protected LogicalTreeNode SelectedTreeNode
        {
            get
            {
                if (logicalTreeController.GuiTree.SelectedNodes.Count == 0)
                {
                    return null;
                }

                var selectedTreeNode = logicalTreeController.GuiTree.SelectedNodes[0].Tag as LogicalTreeNode;
                return selectedTreeNode;
            }
            set
            {
                if (value == null)
                {
                    logicalTreeController.GuiTree.SelectedNodes.Clear();
                }
                else
                {
                    TrySelectGuiTreeNodeForLogicalTreeNode(value);
                }
            }
        }

        /// <summary>
        /// Mirrors the enabled state set by UpdateButtonStates, so it is only current after that
        /// has run.
        /// </summary>
        protected bool IsSelectedPanoramic => panoramicPresetGroupBox.Enabled;

        /// <summary>
        /// Returns null when the none entry is selected; it expects some item to be selected, which
        /// InitPresetList arranges.
        /// </summary>
        protected PredefinedPositionDataObject SelectedPanoramicPreset => ((PresetItem)PresetComboBox.SelectedItem).Preset;

        /// <summary>
        /// Acts only when a stored number is given, the list holds at least one real preset beside
        /// none, and the number is not 0. Example: stored 5 with presets 2 and 5 selects "05";
        /// stored 7 matches nothing and falls back to the none entry.
        /// </summary>
        protected void SelectStoredPreset()
        {
            int positionNumber;
            if (TryGetStoredPreset(out positionNumber) && PresetComboBox.Items.Count > 1 && positionNumber != 0)
            {
                var presetToSelect = PresetComboBox.Items.Cast<PresetItem>().SingleOrDefault(i =>
                {
                    var preset = i.Preset;
                    return preset != null && preset.PosNr == positionNumber;
                });

                PresetComboBox.SelectedItem = presetToSelect ?? PresetComboBox.Items.Cast<PresetItem>().First(i => i.Preset == null);
            }
        }

        /// <summary>
        /// Set once from the subclass flags; nothing changes these later.
        /// </summary>
        private void InitializeControlsVisibility()
        {
            grpOptions.Visible = SupportsCameraOptions;
            alarmOptionGroupbox.Visible = SupportsAlarmCameraOptions;
            clearCell.Visible = ProvidesNoCameraButton;
        }

        public bool RecordCamera { get { return recordCamera.Checked; } }

        /// <summary>
        /// The getter yields null unless the selected node links to a camera. The setter searches
        /// depth-first from the top node and selects the first node linked to the value; if none
        /// matches, the selection is cleared.
        /// </summary>
        public CameraDataObject SelectedCamera
        {
            get { return SelectedTreeNode?.LinkedObject as CameraDataObject; }
            protected set
            {
                var selectedLogicalTreeNode = FindTreeNode(logicalTreeController.UltraTree.TopNode.Tag as LogicalTreeNode, value);
                SelectedTreeNode = selectedLogicalTreeNode;
            }
        }

        /// <summary>
        /// Detaching lets code change rdbPlayback without the limit check and message box running.
        /// Calling with true twice subscribes the handler twice.
        /// </summary>
        protected void EnableCheckHandler(bool enable)
        {
            if (enable)
                rdbPlayback.CheckedChanged += OnPlaybackCheckedChanged;
            else
                rdbPlayback.CheckedChanged -= OnPlaybackCheckedChanged;
        }

        /// <summary>
        /// Runs on both check and uncheck. If the limit is reached, clicking Live unchecks Playback
        /// and re-enters this handler with Checked false, which disables the pause and loop options
        /// again.
        /// </summary>
        private void OnPlaybackCheckedChanged(object sender, EventArgs e)
        {
            var rdb = sender as RadioButton;
            if (rdb == null)
                return;

            ckbPauseInstantPlayback.Enabled = rdb.Checked;
            ckbLoopInstantPlayback.Enabled = rdb.Checked;

            if (rdb.Checked && VerifyMaxPlayBackCameosReached())
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowExclamation(string.Format(Resources.Resources.MaxPlaybackCameosRiched, MaxPlayBackCameosCount));
                rdbLive.PerformClick();
            }
        }

        #region "implementation details"

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: rdbLive starts checked, Cancel returns DialogResult.Cancel, clearCell
        /// returns DialogResult.No without any handler, and OK closes only through btnOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectContentDlg));
            this.btnOK = new Infragistics.Win.Misc.UltraButton();
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.ultraTreeLogical = new Infragistics.Win.UltraWinTree.UltraTree();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.recordCamera = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.alarmOptionGroupbox = new System.Windows.Forms.GroupBox();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.btnSearch = new Infragistics.Win.Misc.UltraButton();
            this.grpSearch = new System.Windows.Forms.GroupBox();
            this.rdbLive = new System.Windows.Forms.RadioButton();
            this.rdbPlayback = new System.Windows.Forms.RadioButton();
            this.ckbPauseInstantPlayback = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ckbLoopInstantPlayback = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.PresetComboBox = new System.Windows.Forms.ComboBox();
            this.panoramicPresetGroupBox = new System.Windows.Forms.GroupBox();
            this.clearCell = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeLogical)).BeginInit();
            this.flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recordCamera)).BeginInit();
            this.alarmOptionGroupbox.SuspendLayout();
            this.grpSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ckbPauseInstantPlayback)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckbLoopInstantPlayback)).BeginInit();
            this.grpOptions.SuspendLayout();
            this.panoramicPresetGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // ultraTreeLogical
            // 
            resources.ApplyResources(this.ultraTreeLogical, "ultraTreeLogical");
            this.ultraTreeLogical.HideSelection = false;
            this.ultraTreeLogical.LeftImagesSize = new System.Drawing.Size(24, 24);
            this.ultraTreeLogical.Name = "ultraTreeLogical";
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.grpSearch);
            this.flowLayoutPanel.Controls.Add(this.grpOptions);
            this.flowLayoutPanel.Controls.Add(this.alarmOptionGroupbox);
            this.flowLayoutPanel.Controls.Add(this.panoramicPresetGroupBox);
            this.flowLayoutPanel.Controls.Add(this.clearCell);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // recordCamera
            // 
            resources.ApplyResources(this.recordCamera, "recordCamera");
            this.recordCamera.Name = "recordCamera";
            // 
            // alarmOptionGroupbox
            // 
            resources.ApplyResources(this.alarmOptionGroupbox, "alarmOptionGroupbox");
            this.alarmOptionGroupbox.Controls.Add(this.recordCamera);
            this.alarmOptionGroupbox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.alarmOptionGroupbox.Name = "alarmOptionGroupbox";
            this.alarmOptionGroupbox.TabStop = false;
            // 
            // txtSearch
            // 
            resources.ApplyResources(this.txtSearch, "txtSearch");
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            this.txtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSearch_KeyPress);
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnSearch.Click += new System.EventHandler(this.OnBtnSearchClick);
            // 
            // grpSearch
            // 
            resources.ApplyResources(this.grpSearch, "grpSearch");
            this.grpSearch.Controls.Add(this.btnSearch);
            this.grpSearch.Controls.Add(this.txtSearch);
            this.grpSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpSearch.Name = "grpSearch";
            this.grpSearch.TabStop = false;
            // 
            // rdbLive
            // 
            this.rdbLive.Checked = true;
            resources.ApplyResources(this.rdbLive, "rdbLive");
            this.rdbLive.Name = "rdbLive";
            this.rdbLive.TabStop = true;
            // 
            // rdbPlayback
            // 
            resources.ApplyResources(this.rdbPlayback, "rdbPlayback");
            this.rdbPlayback.Name = "rdbPlayback";
            // 
            // ckbPauseInstantPlayback
            // 
            resources.ApplyResources(this.ckbPauseInstantPlayback, "ckbPauseInstantPlayback");
            this.ckbPauseInstantPlayback.Name = "ckbPauseInstantPlayback";
            // 
            // ckbLoopInstantPlayback
            // 
            resources.ApplyResources(this.ckbLoopInstantPlayback, "ckbLoopInstantPlayback");
            this.ckbLoopInstantPlayback.Name = "ckbLoopInstantPlayback";
            // 
            // grpOptions
            // 
            resources.ApplyResources(this.grpOptions, "grpOptions");
            this.grpOptions.Controls.Add(this.ckbLoopInstantPlayback);
            this.grpOptions.Controls.Add(this.ckbPauseInstantPlayback);
            this.grpOptions.Controls.Add(this.rdbPlayback);
            this.grpOptions.Controls.Add(this.rdbLive);
            this.grpOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.TabStop = false;
            // 
            // PresetComboBox
            // 
            this.PresetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.PresetComboBox, "PresetComboBox");
            this.PresetComboBox.Name = "PresetComboBox";
            // 
            // panoramicPresetGroupBox
            // 
            resources.ApplyResources(this.panoramicPresetGroupBox, "panoramicPresetGroupBox");
            this.panoramicPresetGroupBox.Controls.Add(this.PresetComboBox);
            this.panoramicPresetGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.panoramicPresetGroupBox.Name = "panoramicPresetGroupBox";
            this.panoramicPresetGroupBox.TabStop = false;
            // 
            // clearCell
            // 
            this.clearCell.DialogResult = System.Windows.Forms.DialogResult.No;
            resources.ApplyResources(this.clearCell, "clearCell");
            this.clearCell.Name = "clearCell";
            this.clearCell.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // SelectContentDlg
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.flowLayoutPanel);
            this.Controls.Add(this.ultraTreeLogical);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectContentDlg";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeLogical)).EndInit();
            this.flowLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recordCamera)).EndInit();
            this.alarmOptionGroupbox.ResumeLayout(false);
            this.grpSearch.ResumeLayout(false);
            this.grpSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ckbPauseInstantPlayback)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckbLoopInstantPlayback)).EndInit();
            this.grpOptions.ResumeLayout(false);
            this.panoramicPresetGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The root is the first LogicalTreeNodeRoot object in the broker. The search shares the
        /// controller's children provider, so it walks children the way the tree lists them.
        /// AfterSelect is wired last, after the tree is filled and expanded.
        /// </summary>
        private void LoadTree(ObjectBroker objectBroker)
        {
            logicalTreeController = new UltraTreeController(ultraTreeLogical)
            {
                CaptionProvider = new NamedObjectCaptionProvider(),
                ChildrenProvider = new ReflectionChildrenProvider(new OrderByComparer()),
                VisibilityProvider = visibilityProvider,
                ImageProvider = new LogicalTreeImageProviderAdaper(Ixdalin.Vms.Core.ImageProviderFactory.CreateDefaultTreeImageProvider()),
            };

            var objectBrokerTreeRoot = objectBroker[typeof(LogicalTreeNodeRoot)].GetFirst() as LogicalTreeNode;
            logicalTreeController.AddRoot(objectBrokerTreeRoot);

            // Expand the first root node
            logicalTreeController.GuiTree.Nodes[0].Expanded = true;

            logicalTreeSearch = new LogicalTreeSearch(logicalTreeController.ChildrenProvider);
            logicalTreeController.GuiTree.AfterSelect += GuiTree_AfterSelect;
        }
        #endregion

        #region "search in tree"

        /// <summary>
        /// Builds the ancestor chain root first. Example: camera C in folder F under root R gives
        /// [R, F, C]. The walk stops at a null parent or at a node that is its own parent; null
        /// input gives an empty list.
        /// </summary>
        private static List<object> Path(LogicalTreeNode logicalTreeNode)
        {
            var ret = new List<object>();
            if (logicalTreeNode == null)
            {
                return ret;
            }

            var parent = logicalTreeNode;
            var parentParent = parent.Parent;
            ret.Add(parent);
            while (parentParent != null && parentParent != parent)
            {
                ret.Add(parentParent);
                parent = parentParent;
                parentParent = parent.Parent;
            }

            ret.Reverse();
            return ret;
        }

        /// <summary>
        /// Selecting the GUI node raises AfterSelect, which refreshes the buttons and the preset
        /// list.
        /// </summary>
        private void TrySelectGuiTreeNodeForLogicalTreeNode(LogicalTreeNode logicalTreeNode)
        {
            GuiTreeNode guiTreeNode;

            if (logicalTreeController.TryExpand(Path(logicalTreeNode), out guiTreeNode))
            {
                logicalTreeController.BringIntoView(guiTreeNode.Tag);
                guiTreeNode.Selected = true;
            }
        }

        /// <summary>
        /// Deselection events are ignored. Reset receives the current search text so that the next
        /// search starts from the new selection.
        /// </summary>
        private void GuiTree_AfterSelect(GuiTree sender, AfterGuiTreeNodeSelectEventArgs e)
        {
            if (e.NewSelections.Count == 0)
            {
                return;
            }

            logicalTreeSearch.Reset(txtSearch.Text);

            UpdateButtonStates();
        }

        /// <summary>
        /// Recomputes every selection-dependent state; with no usable selection, OK and the preset
        /// group end up disabled and the subclass receives null.
        /// </summary>
        protected void UpdateButtonStates()
        {
            var enableOkButton = false;
            bool isPanoramic = false;
            object linkedObject = null;
            if (logicalTreeController.GuiTree.SelectedNodes.Count != 0 && logicalTreeController.GuiTree.SelectedNodes[0] != null)
            {
                var logicalTreeNode = logicalTreeController.GuiTree.SelectedNodes[0].Tag as LogicalTreeNode;
                if (logicalTreeNode != null)
                {
                    linkedObject = logicalTreeNode.LinkedObject;
                    enableOkButton = ImagePaneContentValidator.IsInAlarmImagePaneSupported(linkedObject);
                    // Runs on every selection and resets the choice to none; a node that is not a
                    // camera leaves only the none entry.
                    InitPresetList(linkedObject as CameraDataObject);

                    var camera = linkedObject as CameraDataObject;

                    if (camera != null && camera.PanoramicMode != PanoramicMode.Off)
                    {
                        isPanoramic = true;
                    }
                }
            }

            // Runs before OK and the preset group are updated, so subclasses see the old enabled
            // state of the preset group.
            UpdateGroupsStates(linkedObject);

            btnOK.Enabled = enableOkButton;
            btnSearch.Enabled = txtSearch.TextLength > 0;
            panoramicPresetGroupBox.Enabled = isPanoramic;
        }

        /// <summary>
        /// Pre-order depth-first search over Children, comparing linked objects with ==; the first
        /// match wins, and a null start gives null.
        /// </summary>
        public static LogicalTreeNode FindTreeNode(LogicalTreeNode logicalTreeNode, CoreDataObject requestedLinkedObject)
        {
            if (logicalTreeNode == null)
            {
                return null;
            }

            if (logicalTreeNode.LinkedObject == requestedLinkedObject)
            {
                return logicalTreeNode;
            }

            foreach (LogicalTreeNode oneLogicalTreeNode in logicalTreeNode.Children)
            {
                LogicalTreeNode result = FindTreeNode(oneLogicalTreeNode, requestedLinkedObject);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            btnSearch.Enabled = txtSearch.TextLength > 0;
        }

        /// <summary>
        /// Enter runs the search as if the button were clicked.
        /// </summary>
        private void txtSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (Char)Keys.Return)
            {
                btnSearch.PerformClick();
            }
        }

        /// <summary>
        /// A search needs a selected node as its starting point.
        /// </summary>
        private void OnBtnSearchClick(object sender, EventArgs e)
        {
            if (logicalTreeController.UltraTree.SelectedNodes.Count == 0)
            {
                return;
            }

            // AfterSelect calls Reset while the hit is being selected; EnableReset is off during
            // that step and is restored at the end.
            logicalTreeSearch.EnableReset = false;

            LogicalTreeNode selectedNode = null;
            // Keeps the last selected node as the starting point.
            foreach (UltraTreeNode ultraTreeNode in logicalTreeController.UltraTree.SelectedNodes)
            {
                selectedNode = (LogicalTreeNode)ultraTreeNode.Tag;
            }

            LogicalTreeNode searchedNode;
            if (logicalTreeSearch.TryFindNextHit(txtSearch.Text, selectedNode, out searchedNode))
            {
                TrySelectGuiTreeNodeForLogicalTreeNode(searchedNode);
            }
            else
            {
                // With no further hit, the button stays disabled until the search text changes.
                btnSearch.Enabled = false;
            }

            logicalTreeSearch.EnableReset = true;
        }

        #endregion

        /// <summary>
        /// Needs exactly one selected node with a linked object; otherwise, or if the subclass
        /// rejects it, the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (ultraTreeLogical.SelectedNodes.Count != 1)
            {
                return;
            }

            var logicalTreeNode = ultraTreeLogical.SelectedNodes[0].Tag as LogicalTreeNode;
            if (logicalTreeNode == null || logicalTreeNode.LinkedObject == null)
            {
                return;
            }

            if (VerifySelectedNode(logicalTreeNode))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        #region PTZ presets

        /// <summary>
        /// Sorted is set before items are added, so they are ordered by their display text; the
        /// none entry is then selected.
        /// </summary>
        private void InitPresetList(CameraDataObject camera)
        {
            PresetComboBox.Sorted = true;
            PresetComboBox.Items.Clear();
            var noneItem = new PresetItem(null);
            PresetComboBox.Items.Add(noneItem);

            if (camera != null)
            {
                foreach (var position in camera.PredefinedPositions)
                {
                    PresetComboBox.Items.Add(new PresetItem(position));
                }
            }

            PresetComboBox.SelectedItem = noneItem;
        }

        #endregion
    }
}
