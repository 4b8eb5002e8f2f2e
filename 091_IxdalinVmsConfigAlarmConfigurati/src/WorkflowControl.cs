/*
 * Edits the alarm-handling options of an alarm setting item: record only, auto clear, follow
 * state, aggregation, deny clearing while the state lasts, comment and forced workflow, an
 * action-plan document, and a client scriptlet run on accept. InitializeControl takes the item and
 * the object broker, fills the scriptlet list and sets the checkboxes while the initializeControl
 * flag suppresses the record-only prompt. The CheckedChanged handlers enable, disable or clear
 * dependent checkboxes whenever one changes, so the order in which boxes are set matters.
 * ValidateSettings copies the control state into the item and then rejects a forced workflow that
 * has neither a document nor comments. The action-plan document is picked through a resource
 * selection dialog and kept in actionPlan.Tag until it is written back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using log4net;
using objRepo = ObjectRepository;
using Ixdalin.Vms.Config.ResourcesListCtrl;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;

namespace Ixdalin.Vms.Config.AlarmConfiguration {public class WorkflowControl : UserControl, IOptionsControl
    {
        /// <summary>
        /// Item being edited. InitializeControl sets it; UpdateRepository and several handlers read
        /// it without a null check.
        /// </summary>
        private objRepo.Packages.EventsAndAlarms.AlarmSettingItem alarmSettings;
        /// <summary>
        /// Source of the script objects and resources; taken from the data provider in
        /// InitializeControl.
        /// </summary>
        private objRepo.ObjectBroker broker;
        private GroupBox workflowGroupBox;
        private Label label1;
        private CheckBox commentBox;
        private CheckBox forceWorkflow;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor actionPlan;
        private CheckBox cbRecordOnly;
        private CheckBox cbAutoClear;
        private CheckBox cbFollowState;
        private CheckBox showActionplan;
        private Infragistics.Win.Misc.UltraButton btnResources;
        private Label labelDoc;
        private GroupBox scriptGroupBox;
        private ComboBox clientScripts;
        private Label label3;
        private CheckBox cbAggregate;
        private CheckBox cbDenyClearingWhileStateLasts;
        private Panel panelScript;
        private Panel panelMainArea;
        private System.ComponentModel.Container components;

        /// <summary>
        /// defines if this instance is being initialized. it is only set in InitializeControl
        /// </summary>
        private bool initializeControl;

        public WorkflowControl()
        {
            InitializeComponent();

            AreaServiceAccessor.SetArea(AreasEnum.EventSetting, panelMainArea, panelScript);
        }

        private void WorkflowControl_VisibleChanged(object sender, EventArgs e)
        {
            // Record only can be turned on only when the item has cameras, but it stays enabled
            // while checked so the user can still turn it off.
            cbRecordOnly.Enabled = alarmSettings != null && alarmSettings.AlarmCameraSettings.Count > 0;
            if (cbRecordOnly.Checked)
            {
                cbRecordOnly.Enabled = true;
            }
        }


        public void InitializeControl(objRepo.Packages.EventsAndAlarms.AlarmSettingItem alarmSettingItem, IAlarmOptionsDataProvider alarmOptionsDataProvider)
        {
            // Setting cbRecordOnly.Checked below raises OnRecordOnlyCheckedChanged; this flag
            // makes that handler apply its restrictions without asking the user.
            initializeControl = true;
            broker = alarmOptionsDataProvider.ObjectBroker;
            alarmSettings = alarmSettingItem;
            // The list is filled first because SelectScript searches its items.
            FillScriptlets();
            SelectScript(alarmSettings.ScriptOnAccept);
            // Each Checked assignment here raises handlers that change other boxes. For example,
            // checking cbAutoClear runs AutoClear_CheckedChanged, which disables the workflow
            // options.
            if (alarmSettings.IsRecordOnly)
            {
                cbRecordOnly.Checked = true;
                cbAutoClear.Enabled = false;
                cbFollowState.Enabled = false;
                cbAggregate.Enabled = false;
                cbDenyClearingWhileStateLasts.Enabled = false;
                EnableWorkflowOptions(false);

            }
            else
            {
                cbRecordOnly.Checked = false;
            }

            if (alarmSettings.AutoClear)
            {
                cbAutoClear.Checked = true;
                cbDenyClearingWhileStateLasts.Enabled = false;
                EnableWorkflowOptions(false);
            }
            if (alarmSettings.FollowState)
            {
                cbFollowState.Checked = true;
                EnableWorkflowOptions(false);
            }
            else
            {
                commentBox.Checked = alarmSettings.AllowComment;
                forceWorkflow.Checked = alarmSettings.ForceWorkflow;
                // The document's name is shown, and the object is kept in Tag, which
                // UpdateRepository reads back.
                if (alarmSettings.WorkflowDocument != null)
                {
                    showActionplan.Checked = true;
                    actionPlan.Text = alarmSettings.WorkflowDocument.DisplayName;
                    actionPlan.Tag = alarmSettings.WorkflowDocument;
                }
                else
                {
                    EnableActionPlanControls(false);
                }
            }
            if (alarmSettings.DenyClearingWhileStateLasts)
            {
                cbDenyClearingWhileStateLasts.Checked = true;
                DisableAutoClear(!cbDenyClearingWhileStateLasts.Checked);
            }
            cbAggregate.Checked = alarmSettingItem.AggregateEventsIntoExistingAlarm;
            // This runs last and replaces any earlier enabling of deny clearing. IsStateEvent must
            // therefore be set before InitializeControl is called.
            cbDenyClearingWhileStateLasts.Enabled = this.IsStateEvent;
            
            initializeControl = false;
        }


        private void FillScriptlets()
        {
            clientScripts.Items.Clear();
            // First entry has no scriptlet; selecting it writes a null ScriptOnAccept.
            clientScripts.Items.Add(new ComboBoxItem(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.IDS_ITEM_NONE));

            // Indexing the broker by type yields every script object; only scripts of type client
            // script add their scriptlets.
            IEnumerable objects = broker[typeof(objRepo.Packages.EventsAndAlarms.ScriptObject)];
            foreach (objRepo.Packages.EventsAndAlarms.ScriptObject script in objects)
            {
                if (script.ScriptType == Ixdalin.Vms.Core.ScriptType.ClientScript)
                {
                    foreach (var scriptlet in script.Scriptlets)
                    {
                        clientScripts.Items.Add(new ComboBoxItem(scriptlet));
                    }
                }
            }
            clientScripts.Enabled = clientScripts.Items.Count > 0;
        }

        private void SelectScript(objRepo.Packages.EventsAndAlarms.ScriptletObject script)
        {
            // Compares by reference, so null matches the first entry. If several items match, the
            // last one wins; if none match, the selection is left unchanged.
            foreach (ComboBoxItem item in clientScripts.Items)
            {
                if (item.ScriptletObject == script)
                {
                    clientScripts.SelectedItem = item;
                }
            }
        }

        public bool ValidateSettings()
        {
            // The item is updated even when validation then returns false.
            UpdateRepository();

            // Rejected only when all three conditions hold. For example, force workflow checked,
            // no document and comments allowed passes, because the comment satisfies the workflow.
            if (alarmSettings.ForceWorkflow && alarmSettings.WorkflowDocument == null && !alarmSettings.AllowComment)
            {
                GuiHost.MessageBox.ShowExclamation(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.ForceWorkflowWithoutDoc);
                return false;
            }
            return true;
        }

        public void UpdateState()
        {
        }

        private void UpdateRepository()
        {
            // Each property is assigned only when it differs from its control.
            if (alarmSettings.IsRecordOnly != cbRecordOnly.Checked)
            {
                alarmSettings.IsRecordOnly = cbRecordOnly.Checked;
            }
            if (alarmSettings.AutoClear != cbAutoClear.Checked)
            {
                alarmSettings.AutoClear = cbAutoClear.Checked;
            }
            if (alarmSettings.FollowState != cbFollowState.Checked)
            {
                alarmSettings.FollowState = cbFollowState.Checked;
            }
            if (alarmSettings.DenyClearingWhileStateLasts != cbDenyClearingWhileStateLasts.Checked)
            {
                alarmSettings.DenyClearingWhileStateLasts = cbDenyClearingWhileStateLasts.Checked;
            }
            if (alarmSettings.AllowComment != commentBox.Checked)
            {
                alarmSettings.AllowComment = commentBox.Checked;
            }
            if (alarmSettings.ForceWorkflow != forceWorkflow.Checked)
            {
                alarmSettings.ForceWorkflow = forceWorkflow.Checked;
            }

            if (alarmSettings.AggregateEventsIntoExistingAlarm != cbAggregate.Checked)
            {
                alarmSettings.AggregateEventsIntoExistingAlarm = cbAggregate.Checked;
            }

            // Tag is null when no document is chosen, which clears the item's document.
            var document = actionPlan.Tag as objRepo.Packages.Resources.DocumentResourceDataObject;
            if (alarmSettings.WorkflowDocument != document)
            {
                alarmSettings.WorkflowDocument = document;
            }

            // Written only when an entry is selected; with no selection ScriptOnAccept is kept.
            if (clientScripts.SelectedItem != null && alarmSettings.ScriptOnAccept != ((ComboBoxItem)clientScripts.SelectedItem).ScriptletObject)
            {
                alarmSettings.ScriptOnAccept = ((ComboBoxItem)clientScripts.SelectedItem).ScriptletObject;
            }
        }

        /// <summary>
        /// Disabling clears the action plan, the comment and the forced-workflow boxes. The script
        /// choice is reset to the first entry on every call, whether enabling or disabling.
        /// </summary>
        private void EnableWorkflowOptions(bool enable)
        {
            if (!enable)
            {
                showActionplan.Checked = false;
                commentBox.Checked = false;
                forceWorkflow.Checked = false;
                ClearWorkflowItems();
            }
            workflowGroupBox.Enabled = enable;
            scriptGroupBox.Enabled = enable;
            SelectScript(null);
        }

        /// <summary>
        /// Workflow is possible only if is Auto Clear and and the state follows events are disable.
        /// </summary>
        private void DisableAutoClear(bool enabled)
        {
            // Auto clear is allowed only when the caller permits it (callers pass whether deny
            // clearing is off) and neither force workflow nor record only is checked. Unchecking
            // it raises AutoClear_CheckedChanged.
            cbAutoClear.Enabled = enabled && !forceWorkflow.Checked && !cbRecordOnly.Checked;
            if (!cbAutoClear.Enabled)
            {
                cbAutoClear.Checked = false;
            }
        }

        /// <summary>
        /// This option is enabled only if the options Auto Clear and Record Only are off and the monitoring data is state data.
        /// </summary>
        private void DisableDenyClearingWhileStateLasts(bool enabled)
        {
            cbDenyClearingWhileStateLasts.Enabled = enabled && !cbAutoClear.Checked && !cbRecordOnly.Checked && this.IsStateEvent;
        }

        private void AutoClear_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by cbAutoClear and cbFollowState: the workflow options are available only
            // while both are off.
            bool enable = !cbAutoClear.Checked && !cbFollowState.Checked;
            EnableWorkflowOptions(enable);
            DisableDenyClearingWhileStateLasts(!cbAutoClear.Checked);
        }

        /// <summary>
        /// The check state or not for this option don't change settings 
        /// </summary>
        private void DenyClearing_CheckedChanged(object sender, EventArgs e)
        {
            // Deny clearing and auto clear exclude each other: checking deny clearing disables and
            // unchecks auto clear.
            DisableAutoClear(!cbDenyClearingWhileStateLasts.Checked);
        }

        private void forceWorkflow_CheckedChanged(object sender, EventArgs e)
        {
            // A forced workflow blocks both auto clear and follow state, as does record only.
            cbAutoClear.Enabled = !forceWorkflow.Checked && !cbRecordOnly.Checked;
            cbFollowState.Enabled = !forceWorkflow.Checked && !cbRecordOnly.Checked;
        }

        private void OnRecordOnlyCheckedChanged(object sender, EventArgs e)
        {
            if (cbRecordOnly.Checked)
            {
                // None keeps the condition below false when no prompt was shown; during
                // initialization the flag decides instead.
                DialogResult dr = DialogResult.None;
                if (!initializeControl)
                {
                    // show warning only when the value of the checkbox
                    // was changed by the user
                    dr = GuiHost.MessageBox.ShowQuestion(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.NoContent);
                }
                // Record only clears and disables every other option. If the user cancels,
                // unchecking the box runs this handler again through the else branch.
                if (initializeControl || dr == System.Windows.Forms.DialogResult.OK)
                {
                    cbAutoClear.Enabled = false;
                    cbAutoClear.Checked = false;
                    cbFollowState.Enabled = false;
                    cbFollowState.Checked = false;
                    cbAggregate.Enabled = false;
                    cbAggregate.Checked = false;
                    cbDenyClearingWhileStateLasts.Enabled = false;
                    cbDenyClearingWhileStateLasts.Checked = false;
                    EnableWorkflowOptions(false);
                }
                else
                {
                    cbRecordOnly.Checked = false;
                }
            }
            else
            {
                // Restores the options that record only had disabled, following the same rules as
                // the other handlers.
                DisableAutoClear(!cbDenyClearingWhileStateLasts.Checked);
                DisableDenyClearingWhileStateLasts(true);
                cbFollowState.Enabled = !forceWorkflow.Checked;
                cbAggregate.Enabled = true;
                bool enableWorkflow = !cbAutoClear.Checked && !cbFollowState.Checked;
                // Called only when the state actually changes, because EnableWorkflowOptions also
                // clears the workflow items and resets the script choice.
                if (workflowGroupBox.Enabled != enableWorkflow)
                {
                    EnableWorkflowOptions(enableWorkflow);
                }
                // With no cameras, record only cannot be turned on again, and the user is told so.
                if (alarmSettings != null && alarmSettings.AlarmCameraSettings.Count == 0)
                {
                    cbRecordOnly.Enabled = false;
                    GuiHost.MessageBox.ShowInformation(Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.RecordOnlyDisabled);
                }
            }
        }

        private void showActionplan_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is showActionplan; unchecking it also drops the chosen document.
            bool enable = ((CheckBox)sender).Checked;
            if (!enable)
            {
                ClearWorkflowItems();
            }
            EnableActionPlanControls(enable);
        }

        private void EnableActionPlanControls(bool enable)
        {
            labelDoc.Enabled = enable;
            actionPlan.Enabled = enable;
            btnResources.Enabled = enable;
        }

        private void btnResources_Click(object sender, EventArgs e)
        {
            // Open Workflow document selection dialog
            Guid selectedResource = (Guid)objRepo.DataObject.GetObjectId(alarmSettings.WorkflowDocument);
            // The result is null when the dialog is cancelled or nothing usable is picked; the
            // previous choice then stays.
            var workflowItem = SelectResource(selectedResource, typeof(objRepo.Packages.Resources.DocumentResourceDataObject)) as objRepo.Packages.Resources.DocumentResourceDataObject;
            if (workflowItem != null)
            {
                actionPlan.Text = workflowItem.DisplayName;
                actionPlan.Tag = workflowItem;
            }
        }

        private objRepo.Packages.Resources.ResourceDataObject SelectResource(Guid currentResourceId, Type resourceType)
        {
            objRepo.Packages.Resources.ResourceDataObject selectedDataObject = null;
            Ixdalin.Vms.Config.ResourcesListCtrl.ResourceController resourceController = new Ixdalin.Vms.Config.ResourcesListCtrl.ResourceController();
            resourceController.Init(broker, resourceType);
            resourceController.SelectedItems = new List<Guid>() { currentResourceId };
            // Only the first selected id is used. An empty id, or an object that is not a
            // resource, yields null.
            if (System.Windows.Forms.DialogResult.OK == resourceController.ShowSelectResourceDlg(this, false) && resourceController.SelectedItems.Count > 0)
            {
                Guid resourceID = resourceController.SelectedItems[0];
                if (resourceID != Guid.Empty)
                {
                    selectedDataObject = broker.GetObjectById(resourceID) as objRepo.Packages.Resources.ResourceDataObject;
                }
            }
            return selectedDataObject;
        }

        private void ClearWorkflowItems()
        {
            // Clearing Tag makes UpdateRepository write a null document.
            actionPlan.Text = "";
            actionPlan.Tag = null;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowControl));
            this.workflowGroupBox = new System.Windows.Forms.GroupBox();
            this.btnResources = new Infragistics.Win.Misc.UltraButton();
            this.showActionplan = new System.Windows.Forms.CheckBox();
            this.actionPlan = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.forceWorkflow = new System.Windows.Forms.CheckBox();
            this.commentBox = new System.Windows.Forms.CheckBox();
            this.labelDoc = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbAutoClear = new System.Windows.Forms.CheckBox();
            this.cbRecordOnly = new System.Windows.Forms.CheckBox();
            this.scriptGroupBox = new System.Windows.Forms.GroupBox();
            this.panelScript = new System.Windows.Forms.Panel();
            this.clientScripts = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbFollowState = new System.Windows.Forms.CheckBox();
            this.cbAggregate = new System.Windows.Forms.CheckBox();
            this.cbDenyClearingWhileStateLasts = new System.Windows.Forms.CheckBox();
            this.panelMainArea = new System.Windows.Forms.Panel();
            this.workflowGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionPlan)).BeginInit();
            this.scriptGroupBox.SuspendLayout();
            this.panelScript.SuspendLayout();
            this.panelMainArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // workflowGroupBox
            // 
            this.workflowGroupBox.Controls.Add(this.btnResources);
            this.workflowGroupBox.Controls.Add(this.showActionplan);
            this.workflowGroupBox.Controls.Add(this.actionPlan);
            this.workflowGroupBox.Controls.Add(this.forceWorkflow);
            this.workflowGroupBox.Controls.Add(this.commentBox);
            this.workflowGroupBox.Controls.Add(this.labelDoc);
            this.workflowGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.workflowGroupBox, "workflowGroupBox");
            this.workflowGroupBox.Name = "workflowGroupBox";
            this.workflowGroupBox.TabStop = false;
            // 
            // btnResources
            // 
            resources.ApplyResources(this.btnResources, "btnResources");
            this.btnResources.Name = "btnResources";
            this.btnResources.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnResources.Click += new System.EventHandler(this.btnResources_Click);
            // 
            // showActionplan
            // 
            resources.ApplyResources(this.showActionplan, "showActionplan");
            this.showActionplan.Name = "showActionplan";
            this.showActionplan.CheckedChanged += new System.EventHandler(this.showActionplan_CheckedChanged);
            // 
            // actionPlan
            // 
            resources.ApplyResources(this.actionPlan, "actionPlan");
            this.actionPlan.Name = "actionPlan";
            this.actionPlan.ReadOnly = true;
            // 
            // forceWorkflow
            // 
            resources.ApplyResources(this.forceWorkflow, "forceWorkflow");
            this.forceWorkflow.Name = "forceWorkflow";
            this.forceWorkflow.CheckedChanged += new System.EventHandler(this.forceWorkflow_CheckedChanged);
            // 
            // commentBox
            // 
            resources.ApplyResources(this.commentBox, "commentBox");
            this.commentBox.Name = "commentBox";
            // 
            // labelDoc
            // 
            this.labelDoc.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.labelDoc, "labelDoc");
            this.labelDoc.Name = "labelDoc";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbAutoClear
            // 
            resources.ApplyResources(this.cbAutoClear, "cbAutoClear");
            this.cbAutoClear.Name = "cbAutoClear";
            this.cbAutoClear.CheckedChanged += new System.EventHandler(this.AutoClear_CheckedChanged);
            // 
            // cbRecordOnly
            // 
            resources.ApplyResources(this.cbRecordOnly, "cbRecordOnly");
            this.cbRecordOnly.Name = "cbRecordOnly";
            this.cbRecordOnly.CheckedChanged += new System.EventHandler(this.OnRecordOnlyCheckedChanged);
            // 
            // scriptGroupBox
            // 
            this.scriptGroupBox.Controls.Add(this.panelScript);
            this.scriptGroupBox.Controls.Add(this.label3);
            resources.ApplyResources(this.scriptGroupBox, "scriptGroupBox");
            this.scriptGroupBox.Name = "scriptGroupBox";
            this.scriptGroupBox.TabStop = false;
            // 
            // panelScript
            // 
            this.panelScript.Controls.Add(this.clientScripts);
            resources.ApplyResources(this.panelScript, "panelScript");
            this.panelScript.Name = "panelScript";
            // 
            // clientScripts
            // 
            this.clientScripts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.clientScripts.FormattingEnabled = true;
            resources.ApplyResources(this.clientScripts, "clientScripts");
            this.clientScripts.Name = "clientScripts";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbFollowState
            // 
            resources.ApplyResources(this.cbFollowState, "cbFollowState");
            this.cbFollowState.Name = "cbFollowState";
            this.cbFollowState.CheckedChanged += new System.EventHandler(this.AutoClear_CheckedChanged);
            // 
            // cbAggregate
            // 
            resources.ApplyResources(this.cbAggregate, "cbAggregate");
            this.cbAggregate.Name = "cbAggregate";
            // 
            // cbDenyClearingWhileStateLasts
            // 
            resources.ApplyResources(this.cbDenyClearingWhileStateLasts, "cbDenyClearingWhileStateLasts");
            this.cbDenyClearingWhileStateLasts.Name = "cbDenyClearingWhileStateLasts";
            this.cbDenyClearingWhileStateLasts.CheckedChanged += new System.EventHandler(this.DenyClearing_CheckedChanged);
            // 
            // panelMainArea
            // 
            this.panelMainArea.Controls.Add(this.cbDenyClearingWhileStateLasts);
            this.panelMainArea.Controls.Add(this.cbAggregate);
            this.panelMainArea.Controls.Add(this.cbAutoClear);
            this.panelMainArea.Controls.Add(this.cbRecordOnly);
            this.panelMainArea.Controls.Add(this.cbFollowState);
            resources.ApplyResources(this.panelMainArea, "panelMainArea");
            this.panelMainArea.Name = "panelMainArea";
            // 
            // WorkflowControl
            // 
            this.Controls.Add(this.panelMainArea);
            this.Controls.Add(this.scriptGroupBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.workflowGroupBox);
            this.Name = "WorkflowControl";
            resources.ApplyResources(this, "$this");
            this.VisibleChanged += new System.EventHandler(this.WorkflowControl_VisibleChanged);
            this.workflowGroupBox.ResumeLayout(false);
            this.workflowGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionPlan)).EndInit();
            this.scriptGroupBox.ResumeLayout(false);
            this.scriptGroupBox.PerformLayout();
            this.panelScript.ResumeLayout(false);
            this.panelMainArea.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Implementation Details

        /// <summary>
        /// Lets other code set record only. This raises OnRecordOnlyCheckedChanged, which asks the
        /// user unless InitializeControl is running.
        /// </summary>
        public void UpdateIsRecordOnlyBox(bool @checked)
        {
            cbRecordOnly.Checked = @checked;
        }

        /// <summary>
        /// Decides whether deny clearing can be enabled, both in InitializeControl and in
        /// DisableDenyClearingWhileStateLasts.
        /// </summary>
        public bool IsStateEvent { get;  set; }
        #endregion
    }

    /// <summary>
    /// Combo box entry: the combo box displays ToString. The string constructor leaves the
    /// scriptlet null and is used for the no-script entry.
    /// </summary>
    internal class ComboBoxItem
    {
        private objRepo.Packages.EventsAndAlarms.ScriptletObject scriptlet;
        private string displayName;
        public ComboBoxItem(objRepo.Packages.EventsAndAlarms.ScriptletObject scriptlet)
        {
            this.scriptlet = scriptlet;
            this.displayName = scriptlet.DisplayName;
        }
        public ComboBoxItem(string displayName)
        {
            this.displayName = displayName ;
        }
        public override string ToString()
        {
            return this.displayName;
        }
        public objRepo.Packages.EventsAndAlarms.ScriptletObject ScriptletObject
        {
            get
            {
                return this.scriptlet;
            }
        }
    }
}
