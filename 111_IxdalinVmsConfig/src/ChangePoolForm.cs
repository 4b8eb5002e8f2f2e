/*
 * Shows a fixed-size dialog where the user picks a new pool to replace the current one. The
 * constructor reads the model once. It shows the current pool's display name read-only, lists the
 * available pools sorted by their string form, and preselects the first. OnLoad then takes the
 * window title and description from the same model. After the dialog closes through OK or Cancel,
 * the caller reads SelectedPoolOrDefault.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Appearance = Infragistics.Win.Appearance;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Dialog to change the pool.
    /// </summary>
    internal class ChangePoolForm : Form
    {
        private readonly IChangePoolModel changePoolModel;

        internal ChangePoolForm() { InitializeComponent(); }

        internal ChangePoolForm(IChangePoolModel changePoolModel)
        {
            InitializeComponent();

            this.changePoolModel = changePoolModel;
            currentPoolTextEditor.Text = this.changePoolModel.CurrentPoolDisplayName;
            // Each item wraps the pool object itself, which SelectedPoolOrDefault later reads back
            // as its DataValue.
            foreach (var poolBoxItem in this.changePoolModel.AvailablePools.OrderBy(p => p.ToString()))
            {
                newPoolComboBox.Items.Add(new ValueListItem(poolBoxItem));
            }

            // With no available pools the combo stays empty, so SelectedPoolOrDefault returns
            // null.
            if (newPoolComboBox.Items.Count > 0)
            {
                newPoolComboBox.SelectedItem = (ValueListItem)newPoolComboBox.Items[0];
            }
        }

        internal Pool SelectedPoolOrDefault
        {
            get
            {
                Pool newPool = null;
                var selectedItem = newPoolComboBox.SelectedItem;
                if (selectedItem != null)
                {
                    // The as cast yields null instead of throwing when the selected item holds
                    // something other than a Pool.
                    newPool = selectedItem.DataValue as Pool;
                }

                return newPool;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Text = changePoolModel.Text;

            labelDescription.Text = changePoolModel.Description;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePoolForm));
            var appearance1 = new Appearance();
            var appearance2 = new Appearance();
            okButton = new UltraButton();
            cancelButton = new UltraButton();
            currentPoolTextEditor = new UltraTextEditor();
            newPoolComboBox = new UltraComboEditor();
            newPoolLabel = new UltraLabel();
            currentPoolLabel = new UltraLabel();
            labelDescription = new Label();
            ((System.ComponentModel.ISupportInitialize)currentPoolTextEditor).BeginInit();
            ((System.ComponentModel.ISupportInitialize)newPoolComboBox).BeginInit();
            SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, "okButton");
            okButton.DialogResult = DialogResult.OK;
            okButton.Name = "okButton";
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            // 
            // currentPoolTextEditor
            // 
            resources.ApplyResources(currentPoolTextEditor, "currentPoolTextEditor");
            currentPoolTextEditor.Name = "currentPoolTextEditor";
            currentPoolTextEditor.ReadOnly = true;
            // 
            // newPoolComboBox
            // 
            resources.ApplyResources(newPoolComboBox, "newPoolComboBox");
            newPoolComboBox.DropDownStyle = DropDownStyle.DropDown;
            newPoolComboBox.Name = "newPoolComboBox";
            // 
            // newPoolLabel
            // 
            resources.ApplyResources(newPoolLabel, "newPoolLabel");
            resources.ApplyResources(appearance1, "appearance1");
            newPoolLabel.Appearance = appearance1;
            newPoolLabel.Name = "newPoolLabel";
            // 
            // currentPoolLabel
            // 
            resources.ApplyResources(currentPoolLabel, "currentPoolLabel");
            resources.ApplyResources(appearance2, "appearance2");
            currentPoolLabel.Appearance = appearance2;
            currentPoolLabel.Name = "currentPoolLabel";
            // 
            // labelDescription
            // 
            resources.ApplyResources(labelDescription, "labelDescription");
            labelDescription.Name = "labelDescription";
            // 
            // ChangePoolForm
            // 
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            Controls.Add(labelDescription);
            Controls.Add(currentPoolLabel);
            Controls.Add(newPoolLabel);
            Controls.Add(newPoolComboBox);
            Controls.Add(currentPoolTextEditor);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChangePoolForm";
            ((System.ComponentModel.ISupportInitialize)currentPoolTextEditor).EndInit();
            ((System.ComponentModel.ISupportInitialize)newPoolComboBox).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private UltraButton okButton;
        private UltraButton cancelButton;
        private UltraTextEditor currentPoolTextEditor;
        private UltraComboEditor newPoolComboBox;
        private UltraLabel newPoolLabel;
        private UltraLabel currentPoolLabel;
        private Label labelDescription;
    }
}
