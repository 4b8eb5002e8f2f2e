using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Vms.Config.SnmpConfiguration
{
    partial class SnmpConfigurationControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnmpConfigurationControl));
            Override eventGuiTreeOverride = new Override();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.systemLocationTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.systemDescriptionTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.systemContactTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.snmpGetPortNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.trapReceiversGroupBox = new System.Windows.Forms.GroupBox();
            this.removeTrapReceiverButton = new System.Windows.Forms.Button();
            this.addTrapReceiverButton = new System.Windows.Forms.Button();
            this.trapReceiversListBox = new System.Windows.Forms.ListBox();
            this.trapReceiverTextBox = new System.Windows.Forms.TextBox();
            this.systemLocationLabel = new System.Windows.Forms.Label();
            this.systemDescriptionLabel = new System.Windows.Forms.Label();
            this.systemContactLabel = new System.Windows.Forms.Label();
            this.snmpGetPortLabel = new System.Windows.Forms.Label();
            this.trapFilterlabel = new System.Windows.Forms.Label();
            this.eventGuiTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.leftPanel.SuspendLayout();
            this.rightPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.systemLocationTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.systemDescriptionTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.systemContactTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.snmpGetPortNumericEditor)).BeginInit();
            this.trapReceiversGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eventGuiTree)).BeginInit();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.systemLocationTextEditor);
            this.leftPanel.Controls.Add(this.systemDescriptionTextEditor);
            this.leftPanel.Controls.Add(this.systemContactTextEditor);
            this.leftPanel.Controls.Add(this.snmpGetPortNumericEditor);
            this.leftPanel.Controls.Add(this.trapReceiversGroupBox);
            this.leftPanel.Controls.Add(this.systemLocationLabel);
            this.leftPanel.Controls.Add(this.systemDescriptionLabel);
            this.leftPanel.Controls.Add(this.systemContactLabel);
            this.leftPanel.Controls.Add(this.snmpGetPortLabel);
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Name = "leftPanel";
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.eventGuiTree);
            this.rightPanel.Controls.Add(this.trapFilterlabel);
            resources.ApplyResources(this.rightPanel, "rightPanel");
            this.rightPanel.Name = "rightPanel";
            // 
            // systemLocationTextEditor
            // 
            resources.ApplyResources(this.systemLocationTextEditor, "systemLocationTextEditor");
            this.systemLocationTextEditor.Name = "systemLocationTextEditor";
            // 
            // systemDescriptionTextEditor
            // 
            resources.ApplyResources(this.systemDescriptionTextEditor, "systemDescriptionTextEditor");
            this.systemDescriptionTextEditor.Name = "systemDescriptionTextEditor";
            // 
            // systemContactTextEditor
            // 
            resources.ApplyResources(this.systemContactTextEditor, "systemContactTextEditor");
            this.systemContactTextEditor.Name = "systemContactTextEditor";
            // 
            // snmpGetPortNumericEditor
            // 
            resources.ApplyResources(this.snmpGetPortNumericEditor, "snmpGetPortNumericEditor");
            this.snmpGetPortNumericEditor.MaxValue = 65535;
            this.snmpGetPortNumericEditor.MinValue = 0;
            this.snmpGetPortNumericEditor.Name = "snmpGetPortNumericEditor";
            this.snmpGetPortNumericEditor.Nullable = true;
            this.snmpGetPortNumericEditor.PromptChar = ' ';
            // 
            // trapReceiversGroupBox
            // 
            resources.ApplyResources(this.trapReceiversGroupBox, "trapReceiversGroupBox");
            this.trapReceiversGroupBox.Controls.Add(this.removeTrapReceiverButton);
            this.trapReceiversGroupBox.Controls.Add(this.addTrapReceiverButton);
            this.trapReceiversGroupBox.Controls.Add(this.trapReceiversListBox);
            this.trapReceiversGroupBox.Controls.Add(this.trapReceiverTextBox);
            this.trapReceiversGroupBox.Name = "trapReceiversGroupBox";
            this.trapReceiversGroupBox.TabStop = false;
            // 
            // removeTrapReceiverButton
            // 
            resources.ApplyResources(this.removeTrapReceiverButton, "removeTrapReceiverButton");
            this.removeTrapReceiverButton.Name = "removeTrapReceiverButton";
            this.removeTrapReceiverButton.UseVisualStyleBackColor = true;
            this.removeTrapReceiverButton.Click += new System.EventHandler(this.OnRemoveTrapReceiverButtonClick);
            // 
            // addTrapReceiverButton
            // 
            resources.ApplyResources(this.addTrapReceiverButton, "addTrapReceiverButton");
            this.addTrapReceiverButton.Name = "addTrapReceiverButton";
            this.addTrapReceiverButton.UseVisualStyleBackColor = true;
            this.addTrapReceiverButton.Click += new System.EventHandler(this.OnAddTrapReceiverButtonClick);
            // 
            // trapReceiversListBox
            // 
            this.trapReceiversListBox.FormattingEnabled = true;
            resources.ApplyResources(this.trapReceiversListBox, "trapReceiversListBox");
            this.trapReceiversListBox.Name = "trapReceiversListBox";
            this.trapReceiversListBox.Sorted = true;
            this.trapReceiversListBox.SelectedIndexChanged += new System.EventHandler(this.OnTrapReceiversListBoxSelectedIndexChanged);
            // 
            // trapReceiverTextBox
            // 
            resources.ApplyResources(this.trapReceiverTextBox, "trapReceiverTextBox");
            this.trapReceiverTextBox.Name = "trapReceiverTextBox";
            this.trapReceiverTextBox.TextChanged += new System.EventHandler(this.OnTrapReceiverTextBoxTextChanged);
            // 
            // systemLocationLabel
            // 
            resources.ApplyResources(this.systemLocationLabel, "systemLocationLabel");
            this.systemLocationLabel.Name = "systemLocationLabel";
            // 
            // systemDescriptionLabel
            // 
            resources.ApplyResources(this.systemDescriptionLabel, "systemDescriptionLabel");
            this.systemDescriptionLabel.Name = "systemDescriptionLabel";
            // 
            // systemContactLabel
            // 
            resources.ApplyResources(this.systemContactLabel, "systemContactLabel");
            this.systemContactLabel.Name = "systemContactLabel";
            // 
            // snmpGetPortLabel
            // 
            resources.ApplyResources(this.snmpGetPortLabel, "snmpGetPortLabel");
            this.snmpGetPortLabel.Name = "snmpGetPortLabel";
            // 
            // trapFilterlabel
            // 
            resources.ApplyResources(this.trapFilterlabel, "trapFilterlabel");
            this.trapFilterlabel.Name = "trapFilterlabel";
            // 
            // eventGuiTree
            // 
            resources.ApplyResources(this.eventGuiTree, "eventGuiTree");
            this.eventGuiTree.HideSelection = false;
            this.eventGuiTree.LeftImagesSize = new System.Drawing.Size(24, 24);
            this.eventGuiTree.Name = "eventGuiTree";
            eventGuiTreeOverride.NodeStyle = ((Infragistics.Win.UltraWinTree.NodeStyle)(Infragistics.Win.UltraWinTree.NodeStyle.CheckBox));
            this.eventGuiTree.Override = eventGuiTreeOverride;
            // 
            // SnmpConfigurationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rightPanel);
            this.Controls.Add(this.leftPanel);
            this.Name = "SnmpConfigurationControl";
            this.Load += new System.EventHandler(this.OnSnmpConfigurationControlLoad);
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.rightPanel.ResumeLayout(false);
            this.rightPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.systemLocationTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.systemDescriptionTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.systemContactTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.snmpGetPortNumericEditor)).EndInit();
            this.trapReceiversGroupBox.ResumeLayout(false);
            this.trapReceiversGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eventGuiTree)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code
    }
}
