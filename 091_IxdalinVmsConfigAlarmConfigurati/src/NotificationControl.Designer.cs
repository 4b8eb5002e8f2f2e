namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    partial class NotificationControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationControl));
        	this.cbEmailServers = new System.Windows.Forms.ComboBox();
        	this.chkEMail = new System.Windows.Forms.CheckBox();
        	this.txtMailRec = new System.Windows.Forms.TextBox();
        	this.label1 = new System.Windows.Forms.Label();
        	this.label2 = new System.Windows.Forms.Label();
        	this.gbContent = new System.Windows.Forms.GroupBox();
        	this.panelMessageContent = new System.Windows.Forms.Panel();
        	this.chkDevice = new System.Windows.Forms.CheckBox();
        	this.chkDate = new System.Windows.Forms.CheckBox();
        	this.chkPriority = new System.Windows.Forms.CheckBox();
        	this.chkAlarmTitle = new System.Windows.Forms.CheckBox();
        	this.txtText = new System.Windows.Forms.TextBox();
        	this.label6 = new System.Windows.Forms.Label();
        	this.label5 = new System.Windows.Forms.Label();
        	this.panelEmailAndSMS = new System.Windows.Forms.Panel();
        	this.gbContent.SuspendLayout();
        	this.panelMessageContent.SuspendLayout();
        	this.panelEmailAndSMS.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// cbEmailServers
        	// 
        	this.cbEmailServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        	resources.ApplyResources(this.cbEmailServers, "cbEmailServers");
        	this.cbEmailServers.Name = "cbEmailServers";
        	// 
        	// chkEMail
        	// 
        	resources.ApplyResources(this.chkEMail, "chkEMail");
        	this.chkEMail.Name = "chkEMail";
        	this.chkEMail.CheckedChanged += new System.EventHandler(this.chkEMail_CheckedChanged);
        	// 
        	// txtMailRec
        	// 
        	resources.ApplyResources(this.txtMailRec, "txtMailRec");
        	this.txtMailRec.Name = "txtMailRec";
        	// 
        	// label1
        	// 
        	resources.ApplyResources(this.label1, "label1");
        	this.label1.Name = "label1";
        	// 
        	// label2
        	// 
        	resources.ApplyResources(this.label2, "label2");
        	this.label2.Name = "label2";
        	// 
        	// gbContent
        	// 
        	this.gbContent.Controls.Add(this.panelMessageContent);
        	this.gbContent.Controls.Add(this.txtText);
        	this.gbContent.Controls.Add(this.label6);
        	this.gbContent.Controls.Add(this.label5);
        	this.gbContent.FlatStyle = System.Windows.Forms.FlatStyle.System;
        	resources.ApplyResources(this.gbContent, "gbContent");
        	this.gbContent.Name = "gbContent";
        	this.gbContent.TabStop = false;
        	// 
        	// panelMessageContent
        	// 
        	this.panelMessageContent.Controls.Add(this.chkDevice);
        	this.panelMessageContent.Controls.Add(this.chkDate);
        	this.panelMessageContent.Controls.Add(this.chkPriority);
        	this.panelMessageContent.Controls.Add(this.chkAlarmTitle);
        	resources.ApplyResources(this.panelMessageContent, "panelMessageContent");
        	this.panelMessageContent.Name = "panelMessageContent";
        	// 
        	// chkDevice
        	// 
        	resources.ApplyResources(this.chkDevice, "chkDevice");
        	this.chkDevice.Name = "chkDevice";
        	// 
        	// chkDate
        	// 
        	resources.ApplyResources(this.chkDate, "chkDate");
        	this.chkDate.Name = "chkDate";
        	// 
        	// chkPriority
        	// 
        	resources.ApplyResources(this.chkPriority, "chkPriority");
        	this.chkPriority.Name = "chkPriority";
        	// 
        	// chkAlarmTitle
        	// 
        	resources.ApplyResources(this.chkAlarmTitle, "chkAlarmTitle");
        	this.chkAlarmTitle.Name = "chkAlarmTitle";
        	// 
        	// txtText
        	// 
        	resources.ApplyResources(this.txtText, "txtText");
        	this.txtText.Name = "txtText";
        	// 
        	// label6
        	// 
        	resources.ApplyResources(this.label6, "label6");
        	this.label6.Name = "label6";
        	// 
        	// label5
        	// 
        	resources.ApplyResources(this.label5, "label5");
        	this.label5.Name = "label5";
        	// 
        	// panelEmailAndSMS
        	// 
        	this.panelEmailAndSMS.Controls.Add(this.cbEmailServers);
        	this.panelEmailAndSMS.Controls.Add(this.txtMailRec);
        	this.panelEmailAndSMS.Controls.Add(this.label2);
        	this.panelEmailAndSMS.Controls.Add(this.label1);
        	resources.ApplyResources(this.panelEmailAndSMS, "panelEmailAndSMS");
        	this.panelEmailAndSMS.Name = "panelEmailAndSMS";
        	// 
        	// NotificationControl
        	// 
        	this.Controls.Add(this.panelEmailAndSMS);
        	this.Controls.Add(this.gbContent);
        	this.Controls.Add(this.chkEMail);
        	this.Name = "NotificationControl";
        	resources.ApplyResources(this, "$this");
        	this.gbContent.ResumeLayout(false);
        	this.gbContent.PerformLayout();
        	this.panelMessageContent.ResumeLayout(false);
        	this.panelEmailAndSMS.ResumeLayout(false);
        	this.panelEmailAndSMS.PerformLayout();
        	this.ResumeLayout(false);
        }


  
        #endregion

        private System.Windows.Forms.CheckBox chkEMail;
        private System.Windows.Forms.TextBox txtMailRec;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gbContent;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtText;
        private System.Windows.Forms.CheckBox chkDate;
        private System.Windows.Forms.CheckBox chkAlarmTitle;
        private System.Windows.Forms.CheckBox chkPriority;
        private System.Windows.Forms.CheckBox chkDevice;
        private System.Windows.Forms.ComboBox cbEmailServers;
        private System.Windows.Forms.Panel panelEmailAndSMS;
        private System.Windows.Forms.Panel panelMessageContent;
    }
}
