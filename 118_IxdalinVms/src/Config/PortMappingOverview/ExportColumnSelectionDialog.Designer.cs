using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Linq;

namespace Ixdalin.Vms.Config.PortMappingOverview
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class ExportColumnSelectionDialog : Form
    {
        private IContainer components;
        private Button okButton;
        private Button cancelButton;
        private Label label1;
        private CheckedListBox columnsListBox;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem selectAllMenuItem;
        private ToolStripMenuItem unselectAllMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if( disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void InitializeComponent()
        {
            components = new Container();

            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportColumnSelectionDialog));
            okButton = new Button();
            cancelButton = new Button();
            label1 = new Label();
            columnsListBox = new CheckedListBox();
            contextMenuStrip = new ContextMenuStrip(components);
            selectAllMenuItem = new ToolStripMenuItem();
            unselectAllMenuItem = new ToolStripMenuItem();
            contextMenuStrip.SuspendLayout();
            SuspendLayout();

            // okButton
            resources.ApplyResources(okButton, "okButton");
            okButton.DialogResult = DialogResult.OK;
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;

            // cancelButton
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.UseVisualStyleBackColor = true;

            // label1
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";

            // columnsListBox
            resources.ApplyResources(columnsListBox, "columnsListBox");
            columnsListBox.CheckOnClick = true;
            columnsListBox.ContextMenuStrip = contextMenuStrip;
            columnsListBox.FormattingEnabled = true;
            columnsListBox.Name = "columnsListBox";

            // contextMenuStrip
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { selectAllMenuItem, unselectAllMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(contextMenuStrip, "contextMenuStrip");

            // selectAllMenuItem
            selectAllMenuItem.Name = "selectAllMenuItem";
            resources.ApplyResources(selectAllMenuItem, "selectAllMenuItem");
            selectAllMenuItem.Click += OnSelectAll;

            // unselectAllMenuItem
            unselectAllMenuItem.Name = "unselectAllMenuItem";
            resources.ApplyResources(unselectAllMenuItem, "unselectAllMenuItem");
            unselectAllMenuItem.Click += OnUnselectAll;

            // ExportColumnSelectionDialog
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            Controls.Add(columnsListBox);
            Controls.Add(label1);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportColumnSelectionDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();

        }

        private sealed class Item
        {
            public string Key { get; private set; }
            private string DisplayName { get; set; }

            public Item(string key, string displayName)
            {
                Key = key;
                DisplayName = displayName;
            }

            public override string ToString()
            {
                return DisplayName;
            }
        }

        public ExportColumnSelectionDialog(string caption)
        {
            InitializeComponent();
            Text = caption;
        }

        public void AddEntry(string key, string displayName, bool isChecked)
        {
            columnsListBox.Items.Add(new Item(key, displayName), isChecked);
        }

        public IEnumerable<string> SelectedKeys
        {
            get { return columnsListBox.CheckedItems.Cast<Item>().Select(item => item.Key); }
        }

        private void OnSelectAll(object sender, EventArgs e)
        {
            for (int i = 0; i < columnsListBox.Items.Count; ++i)
            {
                columnsListBox.SetItemChecked(i, true);
            }
        }

        private void OnUnselectAll(object sender, EventArgs e)
        {
            for (int i = 0; i < columnsListBox.Items.Count; ++i)
            {
                columnsListBox.SetItemChecked(i, false);
            }
        }

        public override sealed string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        #endregion WinForms Designer
    }
}
