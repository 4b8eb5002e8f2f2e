namespace Ixdalin.Vms.Client.ConfigClient.PasswordPolicyValidation
{
    partial class PasswordPolicyViolationDlg
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.ListView listViewUsersAndGroups;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ColumnHeader chLoginName;
        private System.Windows.Forms.ColumnHeader chDescription;
        private System.Windows.Forms.ColumnHeader chGroupName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordPolicyViolationDlg));
            btnOK = new System.Windows.Forms.Button();
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            listViewUsersAndGroups = new System.Windows.Forms.ListView();
            chLoginName = new System.Windows.Forms.ColumnHeader();
            chDescription = new System.Windows.Forms.ColumnHeader();
            chGroupName = new System.Windows.Forms.ColumnHeader();
            lblMessage = new System.Windows.Forms.Label();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Name = "btnOK";
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.Controls.Add(listViewUsersAndGroups, 0, 1);
            tableLayoutPanel.Controls.Add(lblMessage, 0, 0);
            tableLayoutPanel.Controls.Add(btnOK, 0, 2);
            tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // listViewUsersAndGroups
            // 
            listViewUsersAndGroups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { chLoginName, chDescription, chGroupName });
            listViewUsersAndGroups.FullRowSelect = true;
            resources.ApplyResources(listViewUsersAndGroups, "listViewUsersAndGroups");
            listViewUsersAndGroups.Name = "listViewUsersAndGroups";
            listViewUsersAndGroups.TabStop = false;
            listViewUsersAndGroups.UseCompatibleStateImageBehavior = false;
            listViewUsersAndGroups.View = System.Windows.Forms.View.Details;
            // 
            // chLoginName
            // 
            resources.ApplyResources(chLoginName, "chLoginName");
            // 
            // chDescription
            // 
            resources.ApplyResources(chDescription, "chDescription");
            // 
            // chGroupName
            // 
            resources.ApplyResources(chGroupName, "chGroupName");
            // 
            // lblMessage
            // 
            resources.ApplyResources(lblMessage, "lblMessage");
            lblMessage.Name = "lblMessage";
            // 
            // PasswordPolicyViolationDlg
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            CancelButton = btnOK;
            Controls.Add(tableLayoutPanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PasswordPolicyViolationDlg";
            ShowInTaskbar = false;
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
