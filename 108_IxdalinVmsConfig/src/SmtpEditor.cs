/*
 * Edits the settings of an SMTP device object (server, sender address, port, SSL, connection
 * timeout and authentication) in a tab page hosted through IDeviceEditor. OnActivate loads the
 * first object of the passed list into the controls and puts defaults in place of null or
 * out-of-range values. From then on, the change handlers write each edit straight back into that
 * same object, so OnActivate has to run before the user edits anything. OnAccept checks the input
 * with EnteredValuesAreOkay and then copies every control value again through
 * SaveToSmtpDataObject. The test button builds an email client from the edited object through the
 * injected factory and shows it in a modal test form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Shared.Email;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTabControl;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Smtp;
using ObjectRepository.Toolkit;
using Resources = Ixdalin.Vms.Config.Resource.Resources;
using IDeviceEditor = Ixdalin.HostApplication.Api.IDeviceEditor;
using EditorActionResult = Ixdalin.HostApplication.Api.EditorActionResult;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Tab-based user control whose network tab holds the server group and the authentication
    /// group; the storage tab is made invisible in InitializeComponent.
    /// </summary>
    public class SmtpEditor : UserControl, IDeviceEditor
    {
        /// <summary>
        /// Builds the email client for the test dialog from the device object being edited.
        /// </summary>
        private readonly IEmailClientFactory smtpClientFactory;
        private UltraTabControl tabControl;
        private UltraTabSharedControlsPage sharedTab;
        private UltraTabPageControl network;
        private UltraTabPageControl storage;
        private Label label7;
        private Label label8;
        private ListBox listBox1;
        private TextBox textBox7;
        private TextBox textBox8;
        private Label label9;
        private UltraButton ultraButton1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private Label label11;
        private UltraGroupBox ultraGroupBox1;
        private Label label3;
        private NumericUpDown numericUpDown2;
        private NumericUpDown numericUpDown1;
        private Label label4;
        private Label label2;
        private TextBox textBox1;
        private Label label1;
        private UltraGroupBox ultraGroupBox2;
        private UltraButton ultraButton2;
        private Label label6;
        private Label label5;
        private TextBox textBox5;
        private TextBox textBox6;
        private UltraOptionSet ultraOptionSet1;
        
        /// <summary>
        /// Device object being edited, set by OnActivate and written to directly by every change
        /// handler.
        /// </summary>
        private SmtpDeviceDataObject smtpdevice;
        private Label label10;
        private TextBox textBox2;
        private Label label12;
        private CheckBox checkBoxEnableSsl;
        private Label labelEnableSsl;
        /// <summary>
        /// Test dialog, created on the first test click and reused after that.
        /// </summary>
        private EmailTest emailTestForm;

        /// <summary>
        /// The order is needed: the controls must exist before GroupBoxHelper and
        /// setConfigurationOnUI touch them, and the port maximum is set last.
        /// </summary>
        public SmtpEditor(IEmailClientFactory emailClientFactory)
        {
            smtpClientFactory = emailClientFactory;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Needed so that GroupBoxes looke like XPcontrol!
            GroupBoxHelper.Init(ultraGroupBox1);
            GroupBoxHelper.Init(ultraGroupBox2);

            // Replaces the designer's option items with resource texts, so the designer texts
            // never show.
            this.setConfigurationOnUI();
            // Overrides the designer maximum of 65000, so stored ports above 32767 are treated as
            // invalid in OnActivate.
            numericUpDown1.Maximum = 32767;

        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmtpEditor));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            UltraTab ultraTab1 = new UltraTab();
            UltraTab ultraTab2 = new UltraTab();
            network = new UltraTabPageControl();
            ultraGroupBox2 = new UltraGroupBox();
            ultraButton2 = new UltraButton();
            label6 = new Label();
            label5 = new Label();
            textBox5 = new TextBox();
            textBox6 = new TextBox();
            ultraOptionSet1 = new UltraOptionSet();
            ultraGroupBox1 = new UltraGroupBox();
            this.checkBoxEnableSsl = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.labelEnableSsl = new System.Windows.Forms.Label();
            label10 = new Label();
            textBox2 = new TextBox();
            this.label3 = new Label();
            this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.storage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.label11 = new System.Windows.Forms.Label();
            this.ultraButton1 = new Infragistics.Win.Misc.UltraButton();
            this.label9 = new System.Windows.Forms.Label();
            this.textBox8 = new System.Windows.Forms.TextBox();
            this.textBox7 = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.sharedTab = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            network.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(ultraGroupBox2)).BeginInit();
            ultraGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(ultraOptionSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ultraGroupBox1)).BeginInit();
            ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.storage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // network
            // 
            network.Controls.Add(ultraGroupBox2);
            network.Controls.Add(ultraGroupBox1);
            resources.ApplyResources(network, "network");
            network.Name = "network";
            // 
            // ultraGroupBox2
            // 
            ultraGroupBox2.Controls.Add(ultraButton2);
            ultraGroupBox2.Controls.Add(label6);
            ultraGroupBox2.Controls.Add(label5);
            ultraGroupBox2.Controls.Add(textBox5);
            ultraGroupBox2.Controls.Add(textBox6);
            ultraGroupBox2.Controls.Add(ultraOptionSet1);
            resources.ApplyResources(ultraGroupBox2, "ultraGroupBox2");
            ultraGroupBox2.Name = "ultraGroupBox2";
            // 
            // ultraButton2
            // 
            resources.ApplyResources(ultraButton2, "ultraButton2");
            ultraButton2.Name = "ultraButton2";
            ultraButton2.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            ultraButton2.Click += new System.EventHandler(ultraButton2_Click);
            // 
            // label6
            // 
            label6.BackColor = Color.Transparent;
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // label5
            // 
            label5.BackColor = Color.Transparent;
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // textBox5
            // 
            resources.ApplyResources(textBox5, "textBox5");
            textBox5.Name = "textBox5";
            textBox5.TextChanged += new System.EventHandler(this.textBox5_TextChanged);
            // 
            // textBox6
            // 
            resources.ApplyResources(textBox6, "textBox6");
            textBox6.Name = "textBox6";
            textBox6.TextChanged += new System.EventHandler(this.textBox6_TextChanged);
            // 
            // ultraOptionSet1
            // 
            appearance1.BackColor = Color.White;
            appearance1.BackColor2 = SystemColors.ControlDark;
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.Opaque;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            ultraOptionSet1.Appearance = appearance1;
            ultraOptionSet1.BackColor = Color.Transparent;
            ultraOptionSet1.BackColorInternal = Color.Transparent;
            ultraOptionSet1.BorderStyle = UIElementBorderStyle.None;
            valueListItem1.DataValue = "Default Item";
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem1.ForceApplyResources = "";
            valueListItem2.DataValue = "ValueListItem1";
            resources.ApplyResources(valueListItem2, "valueListItem2");
            valueListItem2.ForceApplyResources = "";
            valueListItem3.DataValue = "ValueListItem2";
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem3.ForceApplyResources = "";
            valueListItem4.DataValue = "ValueListItem3";
            resources.ApplyResources(valueListItem4, "valueListItem4");
            valueListItem4.ForceApplyResources = "";
            ultraOptionSet1.Items.AddRange(new Infragistics.Win.ValueListItem[]{valueListItem1,
        valueListItem2,
        valueListItem3,
        valueListItem4});
            ultraOptionSet1.ItemSpacingVertical = 4;
            resources.ApplyResources(ultraOptionSet1, "ultraOptionSet1");
            ultraOptionSet1.Name = "ultraOptionSet1";
            ultraOptionSet1.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            ultraOptionSet1.ValueChanged += new System.EventHandler(this.ultraOptionSet1_ValueChanged);
            // 
            // ultraGroupBox1
            // 
            ultraGroupBox1.Controls.Add(this.checkBoxEnableSsl);
            ultraGroupBox1.Controls.Add(this.label12);
            ultraGroupBox1.Controls.Add(this.labelEnableSsl);
            ultraGroupBox1.Controls.Add(label10);
            ultraGroupBox1.Controls.Add(textBox2);
            ultraGroupBox1.Controls.Add(this.label3);
            ultraGroupBox1.Controls.Add(this.numericUpDown2);
            ultraGroupBox1.Controls.Add(this.numericUpDown1);
            ultraGroupBox1.Controls.Add(this.label4);
            ultraGroupBox1.Controls.Add(this.label2);
            ultraGroupBox1.Controls.Add(this.textBox1);
            ultraGroupBox1.Controls.Add(this.label1);
            resources.ApplyResources(ultraGroupBox1, "ultraGroupBox1");
            ultraGroupBox1.Name = "ultraGroupBox1";
            // 
            // checkBoxEnableSsl
            // 
            resources.ApplyResources(this.checkBoxEnableSsl, "checkBoxEnableSsl");
            this.checkBoxEnableSsl.Name = "checkBoxEnableSsl";
            this.checkBoxEnableSsl.UseVisualStyleBackColor = true;
            this.checkBoxEnableSsl.CheckedChanged += new System.EventHandler(this.checkBoxEnableSsl_CheckedChanged);
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // labelEnableSsl
            // 
            this.labelEnableSsl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelEnableSsl, "labelEnableSsl");
            this.labelEnableSsl.Name = "labelEnableSsl";
            // 
            // label10
            // 
            label10.BackColor = Color.Transparent;
            resources.ApplyResources(label10, "label10");
            label10.Name = "label10";
            //
            // textBox2
            //
            resources.ApplyResources(textBox2, "textBox2");
            textBox2.Name = "textBox2";
            textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // numericUpDown2
            // 
            resources.ApplyResources(this.numericUpDown2, "numericUpDown2");
            this.numericUpDown2.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.numericUpDown2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown2.Name = "numericUpDown2";
            this.numericUpDown2.Value = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numericUpDown2.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
            this.numericUpDown2.Validating += new System.ComponentModel.CancelEventHandler(this.numericUpDown2_Validating);
            this.numericUpDown2.Validated += new System.EventHandler(this.numericUpDown2_Validated);
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] {
            65000,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            this.numericUpDown1.Validating += new System.ComponentModel.CancelEventHandler(this.numericUpDown1_Validating);
            this.numericUpDown1.Validated += new System.EventHandler(this.numericUpDown1_Validated);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // storage
            // 
            this.storage.Controls.Add(this.label11);
            this.storage.Controls.Add(this.ultraButton1);
            this.storage.Controls.Add(this.label9);
            this.storage.Controls.Add(this.textBox8);
            this.storage.Controls.Add(this.textBox7);
            this.storage.Controls.Add(this.listBox1);
            this.storage.Controls.Add(this.label8);
            this.storage.Controls.Add(this.label7);
            resources.ApplyResources(this.storage, "storage");
            this.storage.Name = "storage";
            // 
            // label11
            // 
            this.label11.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // ultraButton1
            // 
            resources.ApplyResources(this.ultraButton1, "ultraButton1");
            this.ultraButton1.Name = "ultraButton1";
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // textBox8
            // 
            resources.ApplyResources(this.textBox8, "textBox8");
            this.textBox8.Name = "textBox8";
            // 
            // textBox7
            // 
            resources.ApplyResources(this.textBox7, "textBox7");
            this.textBox7.Name = "textBox7";
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.MultiColumn = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.sharedTab);
            this.tabControl.Controls.Add(network);
            this.tabControl.Controls.Add(this.storage);
            this.tabControl.Name = "tabControl";
            this.tabControl.SharedControlsPage = this.sharedTab;
            ultraTab1.TabPage = network;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            ultraTab2.TabPage = this.storage;
            resources.ApplyResources(ultraTab2, "ultraTab2");
            ultraTab2.Visible = false;
            ultraTab2.ForceApplyResources = "";
            this.tabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2});
            this.tabControl.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.tabControl.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
            // 
            // sharedTab
            // 
            resources.ApplyResources(this.sharedTab, "sharedTab");
            this.sharedTab.Name = "sharedTab";
            // 
            // SmtpEditor
            // 
            this.Controls.Add(this.tabControl);
            resources.ApplyResources(this, "$this");
            this.Name = "SmtpEditor";
            network.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(ultraGroupBox2)).EndInit();
            ultraGroupBox2.ResumeLayout(false);
            ultraGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(ultraOptionSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(ultraGroupBox1)).EndInit();
            ultraGroupBox1.ResumeLayout(false);
            ultraGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.storage.ResumeLayout(false);
            this.storage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region IDeviceEditor implementations
        
        // ***********************************************
        // Interface Implementation
        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            // Appearance changes are accepted without changing anything.
            return EditorActionResult.Ok;
        }

        /// <summary>
        /// Get: Returns the editor control.
        /// </summary>
        public System.Windows.Forms.Control Editor
        {
            get
            {
                // The host places this control itself as the editor surface.
                return this;
            }
        }
        /// <summary>
        /// Activation of the dialog control. 
        /// </summary>
        /// <param name="smtps">SmtpDevice</param>
        /// <returns></returns>
        public EditorActionResult OnActivate(IList smtps)
        {
            // With no object to edit, activation is refused and smtpdevice keeps whatever it held
            // before.
            if (smtps == null || smtps.Count == 0)
                return EditorActionResult.CancelError;

            // Only the first entry is edited; any further entries in the list are ignored.
            this.smtpdevice = (SmtpDeviceDataObject)smtps[0];

            // update all visual components with the value from device
            if (smtpdevice.SmtpServerName != null)
            {
                textBox1.Text = smtpdevice.SmtpServerName;
            }
            else
            {
                // Null server names are shown as localhost, and because setting Text fires
                // textBox1_TextChanged, that value is also written back to the device.
                textBox1.Text = "localhost";
            }

            if (smtpdevice.SmtpSenderAddress != null)
            {
                this.textBox2.Text = smtpdevice.SmtpSenderAddress;
            }
            else
            {
                this.textBox2.Text = "sender@mail.example";
            }

            // Ssl 
            int storedPortNr = smtpdevice.PortNr;
            // The stored port is read first because a change to Checked fires
            // checkBoxEnableSsl_CheckedChanged, which sets the port control to 587 or 25 and so
            // overwrites PortNr on the device through numericUpDown1_ValueChanged.
            this.checkBoxEnableSsl.Checked = smtpdevice.UseSsl;

            // Port-Nr.
            bool validPortNumber = 
                storedPortNr >= numericUpDown1.Minimum &&
                storedPortNr <= numericUpDown1.Maximum;
            // A stored port that is still in range then replaces whatever the SSL handler put in.
            // For example, a stored 40000 is above 32767, so the control shows 587 with SSL or 25
            // without.
            if (validPortNumber)
            {
                numericUpDown1.Value = storedPortNr;
            }
            else
            {
                numericUpDown1.Value = smtpdevice.UseSsl ? 587 : 25;
            }

            // Connection-Timeout
            bool validConnectionTimeout = 
                smtpdevice.Connectiontimeout >= numericUpDown2.Minimum &&
                smtpdevice.Connectiontimeout <= numericUpDown2.Maximum;
            // The designer limits the timeout to 1 to 600; for example, a stored 0 is shown as the
            // default 120.
            if (validConnectionTimeout)
            {
                numericUpDown2.Value = smtpdevice.Connectiontimeout;
            }
            else
            {
                numericUpDown2.Value = 120;
            }

            // Username
            if (smtpdevice.UserName != null)
            {
                this.textBox5.Text = smtpdevice.UserName;
            }
            else
            {
                // Null credentials become empty strings, which the TextChanged handlers also write
                // back to the device.
                this.textBox5.Text = "";
            }
            //Password
            if (smtpdevice.Password != null)
            {
                this.textBox6.Text = smtpdevice.Password;
            }
            else
            {
                this.textBox6.Text = "";
            }

            // Authentification-Method
            bool validAuthenticationMethod = 
                smtpdevice.AuthentificationMethod >= 0 &&
                smtpdevice.AuthentificationMethod <= 3;
            // Valid indexes are 0 to 3, matching the four items added in setConfigurationOnUI.
            if (validAuthenticationMethod)
            {
                // Setting CheckedIndex fires ultraOptionSet1_ValueChanged, which enables or
                // disables the credential boxes for the chosen method.
                ultraOptionSet1.CheckedIndex = smtpdevice.AuthentificationMethod;
            }
            else
            {
                ultraOptionSet1.CheckedIndex = 0;
            }

            this.Refresh();

            return EditorActionResult.Ok;
        }
        /// <summary>
        /// Handle this event if you want to save the fresh user input to the device entity.
        /// </summary>
        public EditorActionResult OnDeActivate()
        {
            // Nothing has to be saved here, because the change handlers have already written each
            // edit into the device.
            return EditorActionResult.Ok;

        }
        /// <summary>
        /// Event that it called if the accept button of the dialog is pressed.
        /// Save your new entered values of the user back to the device entity.
        /// Hint: The original entity is already enabled for edit. You don't need to do more.
        /// You only have to assign new values.
        /// Ixdalin.Vms.Config will do the rest for you.
        /// </summary>
        public EditorActionResult OnAccept()
        {
            // When validation fails, nothing is saved, a message box is shown and the dialog is
            // not accepted.
            if (smtpdevice != null && !this.EnteredValuesAreOkay())
                return EditorActionResult.ActionFailed;
            // SaveToSmtpDataObject runs the checks again and returns at once when smtpdevice is
            // null.
            this.SaveToSmtpDataObject();

            return EditorActionResult.Ok;

        }
        /// <summary>
        /// Event that is called when the user has pressed the cancel button.
        /// Clean up and interact with the user if you want to force him to accept the canceling.
        /// Revert all unsaved changes in your entities for which you are responsible. 
        /// </summary>
        public EditorActionResult OnCancel()
        {
            // Edits already written by the handlers are not reverted here.
            return EditorActionResult.Ok;

        }
        /// <summary>
        /// Get: GUID which will be used as help id if no id is defined in the ObjectModelType for the device.
        /// Also, the guid provides the mapping to the online help.
        /// </summary>
        public System.Guid HelpId
        {
            get
            {
                // Fixed help id that is returned on every call.
                return new System.Guid("{E590440F-D939-4757-A167-0DE03674A433}");
            }
        }

        #endregion

        /// <summary>
        /// Check user inputs.
        /// </summary>
        /// <returns></returns>
        public bool EnteredValuesAreOkay()
        {
            // Stays false unless all checks along one path pass, and only the first failing check
            // shows its message. For example, with both server and sender empty, only the server
            // message appears.
            bool valid = false;

            if (this.textBox1.Text.Equals(""))
            {
                MessageBox.ShowError(Resources.IDS_SMTP_ERRORMESSAGE_SERVER_NOTENTERED);
            }
            else
            {
                if (this.textBox2.Text.Equals(""))
                {
                    MessageBox.ShowError(Resources.IDS_SMTP_ERRORMESSAGE_SENDER_NOTENTERED);
                }
                else
                {
                    if (this.numericUpDown1.Value < 0 || this.numericUpDown1.Value > int.MaxValue)
                    {
                        MessageBox.ShowError(Resources.IDS_SMTP_ERRORMESSAGE_PORT_NOTENTERED);
                    }
                    else
                    {
                        if (this.numericUpDown2.Value < 0 || this.numericUpDown2.Value > int.MaxValue)
                        {
                            MessageBox.ShowError(Resources.IDS_SMTP_ERRORMESSAGE_CONNECTIONTIMEOUT_NOTENTERED);
                        }
                        else
                        {
                            // Options 0 and 2 need no username or password, the same indexes for
                            // which ultraOptionSet1_ValueChanged disables those boxes.
                            if (ultraOptionSet1.CheckedIndex != 0 && ultraOptionSet1.CheckedIndex != 2)
                            {
                                if (this.textBox5.Text.Equals(""))
                                {
                                    MessageBox.ShowError(Resources.IDS_SMTP_ERRORMESSAGE_USERNAME_NOTENTERED);
                                }
                                else
                                {
                                    if (this.textBox6.Text.Equals(""))
                                    {
                                        MessageBox.ShowError(Resources.IDS_SMTP_ERRORMESSAGE_PASSWORD_NOTENTERED);
                                    }
                                    else
                                    {
                                        valid = true;
                                    }
                                }
                            }
                            else
                            {
                                valid = true;
                            }
                        }
                    }
                }
            }
            return valid;
        }
        public void SaveToSmtpDataObject()
        {
            // Both guards make this a no-op instead of saving values that failed the checks.
            if (smtpdevice == null) return;
            if (!this.EnteredValuesAreOkay()) return;

            smtpdevice.SmtpServerName = textBox1.Text;
            smtpdevice.SmtpSenderAddress = textBox2.Text;
            smtpdevice.UseSsl = checkBoxEnableSsl.Checked;
            // The device fields are ints while the controls hold decimals, hence the conversions.
            smtpdevice.PortNr = Convert.ToInt32(numericUpDown1.Value);
            smtpdevice.Connectiontimeout = Convert.ToInt32(numericUpDown2.Value);
            smtpdevice.UserName = this.textBox5.Text;
            smtpdevice.Password = this.textBox6.Text;
            smtpdevice.AuthentificationMethod = ultraOptionSet1.CheckedIndex;
        }
        /// <summary>
        /// The order of the items added below sets the index stored as AuthentificationMethod, so
        /// reordering them changes the meaning of saved values.
        /// </summary>
        private void setConfigurationOnUI()
        {
            // *******************************************************
            // Authentification-GroupBox-Rescources
            ultraGroupBox2.Text = Resources.IDS_SMTP_AUTHENTIFICATION_GROUPBOX;

            //optionset contents
            this.ultraOptionSet1.Items.Clear();
            Infragistics.Win.ValueListItem valueListItem1 = new ValueListItem();
            valueListItem1.DataValue = "Default Item";
            valueListItem1.DisplayText = Resources.IDS_SMTP_AUTHENTIFICATION_NOAUTHENTIFICATION;

            ValueListItem valueListItem2 = new ValueListItem();
            valueListItem2.DataValue = "ValueListItem1";
            valueListItem2.DisplayText = Resources.IDS_SMTP_AUTHENTIFICATION_BASICAUTHENTIFICATION;

            ValueListItem valueListItem3 = new ValueListItem();
            valueListItem3.DataValue = "ValueListItem2";
            valueListItem3.DisplayText = Resources.IDS_SMTP_AUTHENTIFICATION_NTLMAUTHENTIFICATION;

            ValueListItem valueListItem4 = new ValueListItem();
            valueListItem4.DataValue = "ValueListItem3";
            valueListItem4.DisplayText = Resources.IDS_SMTP_AUTHENTIFICATION_BASICAUTHENTIFICATIONWITHPOP;

            ultraOptionSet1.Items.Add(valueListItem1);
            ultraOptionSet1.Items.Add(valueListItem2);
            ultraOptionSet1.Items.Add(valueListItem3);
            ultraOptionSet1.Items.Add(valueListItem4);

            // Applies the shared tab styling after the items are in place.
            TabHelper.Init(tabControl);
        }

        //*******************************************************************
        // Event Handler

        /// <summary>
        /// Check Test-Button-Pressed-Event-Handler
        /// </summary>
        private void ultraButton2_Click(object sender, EventArgs e)
        {
            // The same checks as OnAccept run first, so a test is never started with empty
            // required fields.
            if (!this.EnteredValuesAreOkay()) return;

            if (this.emailTestForm == null)
            {
                this.emailTestForm = new EmailTest();
            }
            
            // Create SmtpClient with current settings.
            this.emailTestForm.SmtpClient = this.smtpClientFactory.Create(this.smtpdevice);
            
            // The client is built from smtpdevice, which already holds the live edits through the
            // change handlers, so the test uses what is on screen even before it is accepted.
            this.emailTestForm.ShowDialog();
        }

        /// <summary>
        /// This handler and the ones that follow write each edit into the device as soon as it
        /// happens, which is why OnDeActivate has nothing left to do.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            smtpdevice.PortNr = (int)numericUpDown1.Value;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            smtpdevice.SmtpServerName = textBox1.Text;
        }
        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            smtpdevice.SmtpSenderAddress = textBox2.Text;
        }

        private void numericUpDown2_ValueChanged(object sender, EventArgs e)
        {
            smtpdevice.Connectiontimeout = (int)numericUpDown2.Value;
        }
        private void ultraOptionSet1_ValueChanged(object sender, EventArgs e)
        {
            // if authentification is enabled, it is allowed to enter username and password
            if (ultraOptionSet1.CheckedIndex == 0 || ultraOptionSet1.CheckedIndex == 2)
            {
                // Options 0 and 2 take no credentials; any text already in the boxes stays and is
                // still saved.
                textBox5.Enabled = false;
                textBox6.Enabled = false;
            }
            else
            {
                textBox5.Enabled = true;
                textBox6.Enabled = true;
            }
            // Stores the index itself, 0 to 3, as the authentication method.
            smtpdevice.AuthentificationMethod = ultraOptionSet1.CheckedIndex;

        }
        
        private void textBox5_TextChanged(object sender, EventArgs e)
        {
            smtpdevice.UserName = textBox5.Text;
        }
        private void textBox6_TextChanged(object sender, EventArgs e)
        {
            smtpdevice.Password = textBox6.Text;
        }

        private void checkBoxEnableSsl_CheckedChanged(object sender, System.EventArgs e)
        {
            // Every toggle resets the port to 587 with SSL or 25 without, overwriting any custom
            // port; that change in turn writes PortNr through numericUpDown1_ValueChanged.
            this.numericUpDown1.Value = this.checkBoxEnableSsl.Checked ? 587 : 25;
            this.smtpdevice.UseSsl = checkBoxEnableSsl.Checked;
        }

        /// <summary>
        /// Writes the port again after validation, covering typed text that the control has only
        /// just committed.
        /// </summary>
        private void numericUpDown1_Validated(object sender, EventArgs e)
        {
            this.smtpdevice.PortNr = (int)numericUpDown1.Value;
        }

        private void numericUpDown2_Validated(object sender, EventArgs e)
        {
            this.smtpdevice.Connectiontimeout = (int)numericUpDown2.Value;
        }

        /// <summary>
        /// Reading Value makes the control parse any text typed so far into its value before the
        /// Validated event runs.
        /// </summary>
        private void numericUpDown2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Intentionally left blank.
            var x = this.numericUpDown2.Value;
        }

        /// <summary>
        /// Same value read as in numericUpDown2_Validating, applied to the port control.
        /// </summary>
        private void numericUpDown1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Intentionally left blank.
            var x = this.numericUpDown1.Value;
        }
    }
}
