/*
 * Modal dialog that names a new ATM and picks its DTP input, then creates the ATM under the DTP
 * object passed in. On Load it binds the free input numbers to the combo box and proposes a unique
 * name, which also yields the ATM number used in the input names. The OK handler checks the name,
 * has the helper create the ATM, fills its fields and both inputs, and closes with
 * DialogResult.OK. btnOk has DialogResult None, so the form closes only when OnOkClick sets the
 * result itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Forms;
using Ixdalin.HostApplication.Gui;
using ObjectRepository.Packages.Atm;
using Infragistics.Win.Misc;

namespace Ixdalin.Vms.Config.AtmUIControls
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AddAtmDlg : IxdalinForm
    {
        private UltraLabel ulAtmName;
        private UltraButton buttonCancel;
        private UltraButton btnOk;
        private TextBox tbName;
        private DtpDataObject dtpDataObject;
        private ComboBox cbDtpInputNumber;
        /// <summary>
        /// Filled through the out parameter of GetAtmUniqueName in InitializeData and used in
        /// OnOkClick to format both input names; it stays 0 if dtpDataObject is null.
        /// </summary>
        private int atmNumber;
        private Label lblDtpInput;

        /// <summary>
        /// Only stores the DTP object; the controls are filled later, when the Load event runs
        /// InitializeData.
        /// </summary>
        public AddAtmDlg(DtpDataObject dtpDataObject)
        {
            this.InitializeComponent();
            this.dtpDataObject = dtpDataObject;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Auto generated code.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The Sender parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The e parameter is unused.")]
        private void InitializeComponent()
        { 
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddAtmDlg));
            this.ulAtmName = new Infragistics.Win.Misc.UltraLabel();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.btnOk = new Infragistics.Win.Misc.UltraButton();
            this.tbName = new System.Windows.Forms.TextBox();
            this.cbDtpInputNumber = new System.Windows.Forms.ComboBox();
            this.lblDtpInput = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ulAtmName
            // 
            resources.ApplyResources(this.ulAtmName, "ulAtmName");
            this.ulAtmName.Name = "ulAtmName";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnOk.Click += this.OnOkClick;
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            // 
            // cbDtpInputNumber
            // 
            this.cbDtpInputNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbDtpInputNumber, "cbDtpInputNumber");
            this.cbDtpInputNumber.Name = "cbDtpInputNumber";
            // 
            // lblDtpInput
            // 
            resources.ApplyResources(this.lblDtpInput, "lblDtpInput");
            this.lblDtpInput.Name = "lblDtpInput";
            // 
            // AddAtmDlg
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.lblDtpInput);
            this.Controls.Add(this.cbDtpInputNumber);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.ulAtmName);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddAtmDlg";
            this.Load += this.OnLoad;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Initialize data for drop down boxes.
        /// </summary>
        private void InitializeData()
        {
            // Without a DTP object the combo box gets no data source and the name box keeps its
            // designer text.
            if (this.dtpDataObject == null)
            {
                return;
            }

            // The bound list holds 1-based numbers, because OnOkClick subtracts one before storing
            // the value.
            this.cbDtpInputNumber.DataSource = Helper.GetAvailableDtpDeviceInputNumbers(this.dtpDataObject);
            this.tbName.Text = Helper.GetAtmUniqueName(this.dtpDataObject, out this.atmNumber);
        }

        /// <summary>
        /// Handle the ok button click event.
        /// </summary>
        /// <param name="sender">The ok button</param>
        /// <param name="e">The event arguments</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Sender parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The e parameter is unused.")]
        private void OnOkClick(object sender, EventArgs e)
        {
            // An empty name shows an error and keeps the dialog open, since btnOk does not close
            // the form on its own.
            if (string.IsNullOrEmpty(this.tbName.Text))
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.ShowError(Resource.AtmNameRequiredMsg);
                return;
            }

            AtmDataObject newAtm = Helper.GetAndCreateAvailableAtm(this.dtpDataObject);
            newAtm.DisplayName = this.tbName.Text;
            // The combo box shows 1-based numbers and the ATM stores 0-based ones, so picking 3
            // stores 2.
            newAtm.InputNrOnDtp = (int)this.cbDtpInputNumber.SelectedValue - 1;

            // The two inputs are named from resource templates using atmNumber, so ATM number 4
            // inserts 4 into each template.
            newAtm.Input01 = new AtmInputDataObject() { DisplayName = string.Format(Resource.IDS_ATM_INPUT1, atmNumber), InputNr = 0 }; // Inputs always provide 0 and 1 as inputs.
            newAtm.Input02 = new AtmInputDataObject() { DisplayName = string.Format(Resource.IDS_ATM_INPUT2, atmNumber), InputNr = 1 }; // Inputs always provide 0 and 1 as inputs.
            // AtmAdapterMenu raises the tree update only when it sees this OK result.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Auto generated code.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The Sender parameter is unused.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The e parameter is unused.")]
        private void OnLoad(object sender, EventArgs e)
        {
            // The data is loaded here rather than in the constructor, so it is applied after the
            // form's controls are initialised.
            this.InitializeData();
        }
    }
}
