/*
 * Editor control for a selected ATM object. OnActivate takes the first object of the selection,
 * and LoadFromRepository copies its DTP input, timeout and two optional inputs into the controls.
 * The change handlers then write user edits straight back into that same AtmDataObject, so there
 * is no separate commit step. The initialize flag is raised while loading so the handlers ignore
 * changes made by code. Choosing a DTP input already used by another ATM asks whether to swap the
 * two; answering No reloads the controls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Appearance = Ixdalin.HostApplication.Api.Appearance;
using Ixdalin.HostApplication.Gui;
using ObjectRepository.Packages.Atm;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;

namespace Ixdalin.Vms.Config.AtmUIControls
{
    /// <summary>
    /// This class implements the editor for the atm adapter that gets displayed if an ATM Adapter is selected
    /// inside of DeviceTree.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Editor of GARTEVO.")]
    public class AtmAdapterEditor : UserControl, IDeviceEditor
    {
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private UltraTabControl tabControl;
        /// <summary>
        /// The object being edited, set in OnActivate. Every handler changes it in place.
        /// </summary>
        private AtmDataObject atmDdo;
        private UltraTabPageControl utpMain;
        private UltraGroupBox ugbDataInputs;
        private UltraTextEditor tbInput1;
        private UltraCheckEditor cbInput1;
        private UltraTextEditor tbInput2;
        private UltraCheckEditor cbInput2;
        private UltraGroupBox ugbAtmSettings;
        private UltraGroupBox ugbConnectionMonitoring;
        private Label lblConnectionTimeout;
        private Label lblDataInputsDescription;
        private Label lblConnectionMonitoringDescription;
        private NumericUpDown nudTimeout;
        private Label lblDtpInput;
        private ComboBox cbDtpInputNumber;
        /// <summary>
        /// The parent DTP object, looked up in LoadFromRepository. It is needed to find which ATM
        /// already holds a DTP input when swapping.
        /// </summary>
        private DtpDataObject dtpDataObject;
        /// <summary>
        /// True while LoadFromRepository writes to the controls. Each change handler returns early
        /// while it is set.
        /// </summary>
        private bool initialize;

        public AtmAdapterEditor()
        {
            this.InitializeComponent();

            // These calls run after InitializeComponent because they need the group boxes and tab
            // control it creates.
            GroupBoxHelper.Init(this.ugbAtmSettings);
            GroupBoxHelper.Init(this.ugbConnectionMonitoring);
            GroupBoxHelper.Init(this.ugbDataInputs);
            TabHelper.Init(this.tabControl);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Auto generated code.")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AtmAdapterEditor));
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.utpMain = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ugbConnectionMonitoring = new Infragistics.Win.Misc.UltraGroupBox();
            this.lblConnectionMonitoringDescription = new System.Windows.Forms.Label();
            this.nudTimeout = new System.Windows.Forms.NumericUpDown();
            this.lblConnectionTimeout = new System.Windows.Forms.Label();
            this.ugbDataInputs = new Infragistics.Win.Misc.UltraGroupBox();
            this.lblDataInputsDescription = new System.Windows.Forms.Label();
            this.tbInput1 = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.cbInput1 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.tbInput2 = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.cbInput2 = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ugbAtmSettings = new Infragistics.Win.Misc.UltraGroupBox();
            this.lblDtpInput = new System.Windows.Forms.Label();
            this.cbDtpInputNumber = new System.Windows.Forms.ComboBox();
            this.tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.utpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbConnectionMonitoring)).BeginInit();
            this.ugbConnectionMonitoring.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbDataInputs)).BeginInit();
            this.ugbDataInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbInput1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInput1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbInput2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInput2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbAtmSettings)).BeginInit();
            this.ugbAtmSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // utpMain
            // 
            this.utpMain.Controls.Add(this.ugbConnectionMonitoring);
            this.utpMain.Controls.Add(this.ugbDataInputs);
            this.utpMain.Controls.Add(this.ugbAtmSettings);
            resources.ApplyResources(this.utpMain, "utpMain");
            this.utpMain.Name = "utpMain";
            // 
            // ugbConnectionMonitoring
            // 
            this.ugbConnectionMonitoring.BackColorInternal = System.Drawing.Color.Transparent;
            this.ugbConnectionMonitoring.Controls.Add(this.lblConnectionMonitoringDescription);
            this.ugbConnectionMonitoring.Controls.Add(this.nudTimeout);
            this.ugbConnectionMonitoring.Controls.Add(this.lblConnectionTimeout);
            resources.ApplyResources(this.ugbConnectionMonitoring, "ugbConnectionMonitoring");
            this.ugbConnectionMonitoring.Name = "ugbConnectionMonitoring";
            // 
            // lblConnectionMonitoringDescription
            // 
            resources.ApplyResources(this.lblConnectionMonitoringDescription, "lblConnectionMonitoringDescription");
            this.lblConnectionMonitoringDescription.Name = "lblConnectionMonitoringDescription";
            // 
            // nudTimeout
            // 
            resources.ApplyResources(this.nudTimeout, "nudTimeout");
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.ValueChanged += this.OnNudTimeoutValueChanged;
            // 
            // lblConnectionTimeout
            // 
            resources.ApplyResources(this.lblConnectionTimeout, "lblConnectionTimeout");
            this.lblConnectionTimeout.Name = "lblConnectionTimeout";
            // 
            // ugbDataInputs
            // 
            this.ugbDataInputs.BackColorInternal = System.Drawing.Color.Transparent;
            this.ugbDataInputs.Controls.Add(this.lblDataInputsDescription);
            this.ugbDataInputs.Controls.Add(this.tbInput1);
            this.ugbDataInputs.Controls.Add(this.cbInput1);
            this.ugbDataInputs.Controls.Add(this.tbInput2);
            this.ugbDataInputs.Controls.Add(this.cbInput2);
            resources.ApplyResources(this.ugbDataInputs, "ugbDataInputs");
            this.ugbDataInputs.Name = "ugbDataInputs";
            // 
            // lblDataInputsDescription
            // 
            resources.ApplyResources(this.lblDataInputsDescription, "lblDataInputsDescription");
            this.lblDataInputsDescription.Name = "lblDataInputsDescription";
            // 
            // tbInput1
            // 
            resources.ApplyResources(this.tbInput1, "tbInput1");
            this.tbInput1.Name = "tbInput1";
            this.tbInput1.ValueChanged += this.CheckedChanged;
            // 
            // cbInput1
            // 
            this.cbInput1.Checked = true;
            this.cbInput1.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbInput1, "cbInput1");
            this.cbInput1.Name = "cbInput1";
            this.cbInput1.Tag = "1";
            this.cbInput1.CheckedChanged += this.CheckedChanged;
            // 
            // tbInput2
            // 
            resources.ApplyResources(this.tbInput2, "tbInput2");
            this.tbInput2.Name = "tbInput2";
            this.tbInput2.ValueChanged += this.CheckedChanged;
            // 
            // cbInput2
            // 
            this.cbInput2.Checked = true;
            this.cbInput2.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbInput2, "cbInput2");
            this.cbInput2.Name = "cbInput2";
            this.cbInput2.Tag = "2";
            this.cbInput2.CheckedChanged += this.CheckedChanged;
            // 
            // ugbAtmSettings
            // 
            this.ugbAtmSettings.BackColorInternal = System.Drawing.Color.Transparent;
            this.ugbAtmSettings.Controls.Add(this.lblDtpInput);
            this.ugbAtmSettings.Controls.Add(this.cbDtpInputNumber);
            resources.ApplyResources(this.ugbAtmSettings, "ugbAtmSettings");
            this.ugbAtmSettings.Name = "ugbAtmSettings";
            // 
            // lblDtpInput
            // 
            resources.ApplyResources(this.lblDtpInput, "lblDtpInput");
            this.lblDtpInput.Name = "lblDtpInput";
            // 
            // cbDtpInputNumber
            // 
            this.cbDtpInputNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDtpInputNumber.Items.AddRange(new object[]
            {
                resources.GetString("cbDtpInputNumber.Items"),
                resources.GetString("cbDtpInputNumber.Items1"),
                resources.GetString("cbDtpInputNumber.Items2"),
                resources.GetString("cbDtpInputNumber.Items3")
            });
            resources.ApplyResources(this.cbDtpInputNumber, "cbDtpInputNumber");
            this.cbDtpInputNumber.Name = "cbDtpInputNumber";
            this.cbDtpInputNumber.SelectedIndexChanged += this.OnDtpInputNumberSelectedIndexChanged;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabControl.Controls.Add(this.utpMain);
            this.tabControl.Name = "tabControl";
            this.tabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.utpMain;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            this.tabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] { ultraTab1 });
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // AtmAdapterEditor
            // 
            this.Controls.Add(this.tabControl);
            this.Name = "AtmAdapterEditor";
            resources.ApplyResources(this, "$this");
            this.utpMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbConnectionMonitoring)).EndInit();
            this.ugbConnectionMonitoring.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbDataInputs)).EndInit();
            this.ugbDataInputs.ResumeLayout(false);
            this.ugbDataInputs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbInput1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInput1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbInput2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInput2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbAtmSettings)).EndInit();
            this.ugbAtmSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only element 0 is used. A null or empty list, or a first element that is not an
        /// AtmDataObject, returns Deactivate without loading anything.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Parameter type needed by IDeviceEditor")]
        [SuppressMessage("Microsoft.Design", "MA0048:File name must match type name", Justification = "Parameter type needed by IDeviceEditor")]
        public EditorActionResult OnActivate(IList objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return EditorActionResult.Deactivate;
            }

            this.atmDdo = objects[0] as AtmDataObject;
            if (this.atmDdo == null)
            {
                return EditorActionResult.Deactivate;
            }

            this.LoadFromRepository();
            return EditorActionResult.Activate;
        }

        /// <summary>
        /// Edits are already written into atmDdo by the handlers, so accepting has nothing left to
        /// apply.
        /// </summary>
        public EditorActionResult OnAccept()
        {
            return EditorActionResult.Activate;
        }

#pragma warning disable CA1062 // Validate arguments of public methods
        public EditorActionResult OnAppearanceChanged(Appearance appearance)
        {
            return EditorActionResult.Activate;
        }
#pragma warning restore CA1062 // Validate arguments of public methods

        public EditorActionResult OnDeActivate()
        {
            return EditorActionResult.Activate;
        }

        public Control Editor
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Extension cannot cancel modifications on editor
        /// </summary>
        /// <returns>Action to be taken on cancel</returns>
        public EditorActionResult OnCancel()
        {
            return EditorActionResult.Activate;
        }

        /// <summary>
        /// returns help id of the module
        /// </summary>
        public Guid HelpId
        {
            get { return new Guid("{F7980CD2-FF7B-4f46-BBE2-9A2D3AD7A6B0}"); }
        }

        /// <summary>
        /// Loads the content of the <see cref="AtmDataObject"/> and displays it on the UI.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "atmDdo is checked against null in OnActivate().")]
        private void LoadFromRepository()
        {
            // The flag is set first because assigning SelectedIndex, Value, Checked and Text below
            // fires the change handlers.
            this.initialize = true;
            this.dtpDataObject = Helper.GetDtpDataObject(this.atmDdo);
            if (this.dtpDataObject == null)
            {
                return; // DtpDataObject has not been found, so TreeNode will be removed.
            }

            // The stored number is 0-based and the list shows it 1-based, so InputNrOnDtp 2
            // selects "3". If the text is not found, FindStringExact returns -1 and the selection
            // is cleared.
            this.cbDtpInputNumber.SelectedIndex = this.cbDtpInputNumber.FindStringExact((this.atmDdo.InputNrOnDtp + 1).ToString());
            this.nudTimeout.Value = this.atmDdo.ConnectionTimeoutInHours;
            this.cbInput1.Checked = this.atmDdo.Input01 != null;
            this.cbInput2.Checked = this.atmDdo.Input02 != null;
            this.tbInput1.Enabled = this.atmDdo.Input01 != null;
            this.tbInput2.Enabled = this.atmDdo.Input02 != null;
            // A missing input's text box shows a default built from the ATM's display name. If the
            // box is checked again, CheckedChanged creates the input under that name.
            this.tbInput1.Text = this.atmDdo.Input01 != null ? this.atmDdo.Input01.DisplayName : string.Format(Resource.IDS_ATM_INPUT1, this.atmDdo.DisplayName);
            this.tbInput2.Text = this.atmDdo.Input02 != null ? this.atmDdo.Input02.DisplayName : string.Format(Resource.IDS_ATM_INPUT2, this.atmDdo.DisplayName);
            this.initialize = false;
        }

        /// <summary>
        /// Manages the editing of the checkboxes
        /// </summary>
        /// <param name="sender">unused parameter</param>
        /// <param name="e">unused parameter.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The e parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Sender parameter is unused.")]
        private void CheckedChanged(object sender, EventArgs e)
        {
            // All four input controls share this handler, and it rebuilds both inputs from the
            // current control state on every change.
            if (this.initialize)
            {
                return;
            }

            if (this.cbInput1.Checked)
            {
                this.tbInput1.Enabled = true;

                // An existing input object is kept and renamed; a new one is created only when its
                // box has just been checked.
                if (this.atmDdo.Input01 == null)
                {
                    this.atmDdo.Input01 = new AtmInputDataObject();
                }

                this.atmDdo.Input01.DisplayName = this.tbInput1.Text;
                this.atmDdo.Input01.InputNr = 0; // First ATM input always has number 0
            }
            else
            {
                // Unchecking drops the input object. Re-checking takes its name from whatever text
                // the box holds then.
                this.atmDdo.Input01 = null;
                this.tbInput1.Enabled = false;
            }

            if (this.cbInput2.Checked)
            {
                this.tbInput2.Enabled = true;

                if (this.atmDdo.Input02 == null)
                {
                    this.atmDdo.Input02 = new AtmInputDataObject();
                }

                this.atmDdo.Input02.DisplayName = this.tbInput2.Text;
                this.atmDdo.Input02.InputNr = 1; // Second ATM input always has number 1
            }
            else
            {
                this.atmDdo.Input02 = null;
                this.tbInput2.Enabled = false;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The e parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The Sender parameter is unused.")]
        private void OnDtpInputNumberSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.initialize)
            {
                return;
            }

            // The list items are resource strings holding 1-based numbers, which are parsed here.
            int newAtmInputOnDtp = Convert.ToInt32(this.cbDtpInputNumber.SelectedItem);
            AtmDataObject reservedAtm;
            // The reserved-ATM lookup uses the 1-based number as read from the combo box.
            if (Helper.GetReservedAtms(this.dtpDataObject).TryGetValue(newAtmInputOnDtp, out reservedAtm))
            {
                DialogResult dr = Ixdalin.HostApplication.GuiHost.MessageBox.ShowQuestionYesNo(string.Format(Resource.SwapAtmInputOnDtpMsg, this.cbDtpInputNumber.SelectedItem, reservedAtm.DisplayName));

                if (dr == DialogResult.No)
                {
                    // Reloading restores the previous selection from atmDdo under the initialize
                    // flag, so this handler does not run again.
                    this.LoadFromRepository();
                    return;
                }

                // The other ATM takes this ATM's old 0-based input before it is overwritten. For
                // example, if this ATM is on 0 and the user picks "2" held by another ATM, the
                // other ATM moves to 0 and this one to 1.
                reservedAtm.InputNrOnDtp = this.atmDdo.InputNrOnDtp;
            }

            this.atmDdo.InputNrOnDtp = newAtmInputOnDtp - 1;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The sender parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The e parameter is unused.")]
        private void OnNudTimeoutValueChanged(object sender, EventArgs e)
        {
            if (this.initialize)
            {
                return;
            }

            // The decimal control value is cast to whole hours.
            this.atmDdo.ConnectionTimeoutInHours = (int)this.nudTimeout.Value;
        }
    }
}
