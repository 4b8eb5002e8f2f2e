/*
 * A WinForms editor panel for one unmonitored network device, with fields for device type, network
 * address, port, an HTTPS flag, user name and password. The host calls OnActivate with a list
 * whose first element becomes the bound data object; the panel then fills its controls from it and
 * turns on ValidationNotifiers that write edits back. The address is stored as one string, with
 * ":port" appended only when the port differs from the default for the selected type; for Ssh the
 * port is kept inside the address text itself. Changing the device type is checked against the
 * parent site and undone if refused. The port and HTTPS handlers read the bound object, so they
 * expect OnActivate to have run first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.Api;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.UnmonitoredSiteExtensions.Properties;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier;
using ObjectRepository.Packages.OtherDevices.UnmonitoredSites;

namespace Ixdalin.Vms.Config.UnmonitoredSiteExtensions
{
    /// <summary>
    /// Implements IDeviceEditor so the host can drive it through OnActivate, OnAccept, OnCancel and
    /// OnDeActivate; Editor returns the control itself.
    /// </summary>
    public class UnmonitoredNetworkDeviceEditor : UserControl, IDeviceEditor
    {
        private readonly IContainer components;

        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbUserName;
        private System.Windows.Forms.TextBox tbNetworkAddress;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblNetworkAddress;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl1;
        private System.Windows.Forms.ComboBox comboBoxDeviceType;
        private System.Windows.Forms.Label lblDeviceType;
        private System.Windows.Forms.Label labelCredentialsNote;
        private System.Windows.Forms.Label labelSshUriNote;
        private System.Windows.Forms.Label labelSecurity;
        private System.Windows.Forms.CheckBox checkBoxUseHttps;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelDeviceType;
        private System.Windows.Forms.Panel panelSshUriNote;
        private System.Windows.Forms.Panel panelUseHttps;
        private System.Windows.Forms.Panel panelUserNameAndPassword;
        private System.Windows.Forms.NumericUpDown udPort;

        /// <summary>
        /// HelpId parses this string into a new Guid on each read.
        /// </summary>
        public const string HelpIdAsString = "{224C16D0-6E28-413B-A4ED-639C6902D5AE}";

        private readonly INetworkAddressValidator networkAddressValidator;
        /// <summary>
        /// Each notifier ties one text box to a check callback and the shared DataChangedNotifier;
        /// they stay inactive until ActivateValidationNotifiers supplies getters and setters.
        /// </summary>
        private readonly ValidationNotifier networkAddressNotifier;
        private readonly ValidationNotifier userNameNotifier;
        private readonly ValidationNotifier userPasswordNotifier;

        /// <summary>
        /// Rebuilt on every OnActivate for the newly bound object, so duplicate-address checks use
        /// the current device.
        /// </summary>
        private UnmonitoredNetworkDeviceValidator networkDeviceValidator;
        /// <summary>
        /// The object being edited; it is null until the first OnActivate, which
        /// OnSelectedIndexChanged checks for.
        /// </summary>
        private UnmonitoredNetworkDeviceDataObject networkDeviceDataObject;
        private DataChangedNotifier dataChangedNotifier;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UnmonitoredNetworkDeviceEditor));
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelDeviceType = new System.Windows.Forms.Panel();
            this.udPort = new System.Windows.Forms.NumericUpDown();
            this.comboBoxDeviceType = new System.Windows.Forms.ComboBox();
            this.lblNetworkAddress = new System.Windows.Forms.Label();
            this.tbNetworkAddress = new System.Windows.Forms.TextBox();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.panelSshUriNote = new System.Windows.Forms.Panel();
            this.labelSshUriNote = new System.Windows.Forms.Label();
            this.panelUseHttps = new System.Windows.Forms.Panel();
            this.checkBoxUseHttps = new System.Windows.Forms.CheckBox();
            this.labelSecurity = new System.Windows.Forms.Label();
            this.panelUserNameAndPassword = new System.Windows.Forms.Panel();
            this.labelCredentialsNote = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraTabControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabPageControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelDeviceType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPort)).BeginInit();
            this.panelSshUriNote.SuspendLayout();
            this.panelUseHttps.SuspendLayout();
            this.panelUserNameAndPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).BeginInit();
            this.ultraTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.ultraGroupBox1);
            resources.ApplyResources(this.ultraTabPageControl1, "ultraTabPageControl1");
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panelDeviceType, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelSshUriNote, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panelUseHttps, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panelUserNameAndPassword, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panelDeviceType
            // 
            this.panelDeviceType.Controls.Add(this.udPort);
            this.panelDeviceType.Controls.Add(this.comboBoxDeviceType);
            this.panelDeviceType.Controls.Add(this.lblNetworkAddress);
            this.panelDeviceType.Controls.Add(this.tbNetworkAddress);
            this.panelDeviceType.Controls.Add(this.lblDeviceType);
            resources.ApplyResources(this.panelDeviceType, "panelDeviceType");
            this.panelDeviceType.Name = "panelDeviceType";
            // 
            // udPort
            // 
            resources.ApplyResources(this.udPort, "udPort");
            this.udPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.udPort.Name = "udPort";
            this.udPort.Value = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this.udPort.ValueChanged += new System.EventHandler(this.OnPortChanged);
            // 
            // comboBoxDeviceType
            // 
            this.comboBoxDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDeviceType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDeviceType, "comboBoxDeviceType");
            this.comboBoxDeviceType.Name = "comboBoxDeviceType";
            // 
            // lblNetworkAddress
            // 
            this.lblNetworkAddress.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblNetworkAddress, "lblNetworkAddress");
            this.lblNetworkAddress.Name = "lblNetworkAddress";
            // 
            // tbNetworkAddress
            // 
            resources.ApplyResources(this.tbNetworkAddress, "tbNetworkAddress");
            this.tbNetworkAddress.Name = "tbNetworkAddress";
            // 
            // lblDeviceType
            // 
            resources.ApplyResources(this.lblDeviceType, "lblDeviceType");
            this.lblDeviceType.Name = "lblDeviceType";
            // 
            // panelSshUriNote
            // 
            this.panelSshUriNote.Controls.Add(this.labelSshUriNote);
            resources.ApplyResources(this.panelSshUriNote, "panelSshUriNote");
            this.panelSshUriNote.Name = "panelSshUriNote";
            // 
            // labelSshUriNote
            // 
            resources.ApplyResources(this.labelSshUriNote, "labelSshUriNote");
            this.labelSshUriNote.Name = "labelSshUriNote";
            // 
            // panelUseHttps
            // 
            this.panelUseHttps.Controls.Add(this.checkBoxUseHttps);
            this.panelUseHttps.Controls.Add(this.labelSecurity);
            resources.ApplyResources(this.panelUseHttps, "panelUseHttps");
            this.panelUseHttps.Name = "panelUseHttps";
            // 
            // checkBoxUseHttps
            // 
            resources.ApplyResources(this.checkBoxUseHttps, "checkBoxUseHttps");
            this.checkBoxUseHttps.Name = "checkBoxUseHttps";
            this.checkBoxUseHttps.UseVisualStyleBackColor = true;
            this.checkBoxUseHttps.CheckedChanged += new System.EventHandler(this.checkBoxUseHttpsCheckedChanged);
            // 
            // labelSecurity
            // 
            resources.ApplyResources(this.labelSecurity, "labelSecurity");
            this.labelSecurity.Name = "labelSecurity";
            // 
            // panelUserNameAndPassword
            // 
            this.panelUserNameAndPassword.Controls.Add(this.labelCredentialsNote);
            this.panelUserNameAndPassword.Controls.Add(this.lblUserName);
            this.panelUserNameAndPassword.Controls.Add(this.tbPassword);
            this.panelUserNameAndPassword.Controls.Add(this.tbUserName);
            this.panelUserNameAndPassword.Controls.Add(this.lblPassword);
            resources.ApplyResources(this.panelUserNameAndPassword, "panelUserNameAndPassword");
            this.panelUserNameAndPassword.Name = "panelUserNameAndPassword";
            // 
            // labelCredentialsNote
            // 
            resources.ApplyResources(this.labelCredentialsNote, "labelCredentialsNote");
            this.labelCredentialsNote.Name = "labelCredentialsNote";
            // 
            // lblUserName
            // 
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            // 
            // tbUserName
            // 
            resources.ApplyResources(this.tbUserName, "tbUserName");
            this.tbUserName.Name = "tbUserName";
            // 
            // lblPassword
            // 
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // ultraTabSharedControlsPage1
            // 
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // ultraTabControl1
            // 
            this.ultraTabControl1.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl1.Controls.Add(this.ultraTabPageControl1);
            resources.ApplyResources(this.ultraTabControl1, "ultraTabControl1");
            this.ultraTabControl1.Name = "ultraTabControl1";
            this.ultraTabControl1.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.ultraTabPageControl1;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            this.ultraTabControl1.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
            // 
            // UnmonitoredNetworkDeviceEditor
            // 
            this.Controls.Add(this.ultraTabControl1);
            this.DoubleBuffered = true;
            this.Name = "UnmonitoredNetworkDeviceEditor";
            resources.ApplyResources(this, "$this");
            this.ultraTabPageControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelDeviceType.ResumeLayout(false);
            this.panelDeviceType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPort)).EndInit();
            this.panelSshUriNote.ResumeLayout(false);
            this.panelUseHttps.ResumeLayout(false);
            this.panelUseHttps.PerformLayout();
            this.panelUserNameAndPassword.ResumeLayout(false);
            this.panelUserNameAndPassword.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl1)).EndInit();
            this.ultraTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

#endregion // Windows Form Designer generated code

        public UnmonitoredNetworkDeviceEditor(INetworkAddressValidator networkAddressValidator, DataChangedNotifier dataChangedNotifier)
        {
            ArgumentGuard.VerifyNullObject(networkAddressValidator, "networkAddressValidator");
            ArgumentGuard.VerifyNullObject(dataChangedNotifier, "dataChangedNotifier");

            this.networkAddressValidator = networkAddressValidator;
            this.dataChangedNotifier = dataChangedNotifier;
            // InitializeComponent must run before anything below, because it creates every control
            // these lines use.
            InitializeComponent();
            InitializeDeviceTypeComboBox();

            GroupBoxHelper.Init(ultraGroupBox1);
            TabHelper.Init(ultraTabControl1);

            // Restricts password input to ASCII and blocks the characters the device tree forbids;
            // this is the only restriction on the password, since CheckUserPassword accepts any
            // text.
            tbPassword.SetInvalidCharacters(
                DeviceTreeValidationProvider.ForbiddenPasswordCharacters,
                DeviceTreeValidationProvider.ForbiddenPasswordCharactersMessage,
                AllowedCharSet.ASCIIOnly);

            networkAddressNotifier = new ValidationNotifier(tbNetworkAddress, dataChangedNotifier, CheckNetworkAddress);
            userNameNotifier = new ValidationNotifier(tbUserName, dataChangedNotifier, CheckUserName);
            userPasswordNotifier = new ValidationNotifier(tbPassword, dataChangedNotifier, CheckUserPassword);

            var toolTip = new ToolTip();
            toolTip.SetToolTip(checkBoxUseHttps, Resources.UseHttpsToolTip);
        }

        /// <summary>
        /// Selects the first definition before attaching the handler, so this initial selection
        /// does not run the type-change logic.
        /// </summary>
        private void InitializeDeviceTypeComboBox()
        {
            comboBoxDeviceType.Sorted = false;
            comboBoxDeviceType.Items.AddRange(UnmonitoredDeviceTypeItemsDefinitions.Definitions);
            comboBoxDeviceType.SelectedIndex = 0;
            comboBoxDeviceType.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        /// <summary>
        /// Reads the combo box selection, not the data object, so during a type change it already
        /// reports the new type while networkDeviceDataObject.DeviceType still holds the old one.
        /// </summary>
        public UnmonitoredNetworkDeviceTypeEnum DeviceType => ((UnmonitoredDeviceTypeItem) comboBoxDeviceType.SelectedItem).DeviceType;
        
        /// <summary>
        /// Reselecting the stored type after a refusal raises this handler again, but the types
        /// then match, so that second pass only updates udPort.Enabled.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            udPort.Enabled = DeviceType != UnmonitoredNetworkDeviceTypeEnum.Ssh;

            var newDeviceType = (UnmonitoredDeviceTypeItem) comboBoxDeviceType.SelectedItem;

            if (networkDeviceDataObject != null && networkDeviceDataObject.DeviceType != newDeviceType.DeviceType)
            {
                var unmonitoredSiteDataObject = networkDeviceDataObject.Parent as UnmonitoredSiteDataObject;

                if (!UnmonitoredDeviceTypeItemsDefinitions.CanNetworkDeviceBeChanged(networkDeviceDataObject.DeviceType, newDeviceType.DeviceType, unmonitoredSiteDataObject, out string errorMessage))
                {
                    GuiHost.MessageBox.BeginInvokeShowInformation(errorMessage);
                    
                    comboBoxDeviceType.SelectedItem = UnmonitoredDeviceTypeItemsDefinitions.Definitions.FirstOrDefault(
                        comboBoxItem => comboBoxItem.DeviceType == networkDeviceDataObject.DeviceType);
                    return;
                }
                
                // Must run before the data object's DeviceType is updated:
                // SetNonGartevoNetworkAddressAndPort tests the stored type to see whether the
                // previous type was Ssh.
                SetNetworkAddressAndPort(newDeviceType.DeviceType);
                UpdateControlsVisibility(newDeviceType.DeviceType);

                networkDeviceDataObject.DeviceType = newDeviceType.DeviceType;
            }
        }

        /// <summary>
        /// Appearance changes need no work here.
        /// </summary>
        public EditorActionResult OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            return EditorActionResult.Succeeded;
        }

        public Control Editor => this;

        /// <summary>
        /// Only the first element is used; a null list, an empty list or a null first element gives
        /// Failed.
        /// </summary>
        public EditorActionResult OnActivate(IList objects)
        {
            if ((objects == null) || (objects.Count == 0))
            {
                return EditorActionResult.Failed;
            }

            networkDeviceDataObject = (UnmonitoredNetworkDeviceDataObject) objects[0];

            if (networkDeviceDataObject == null)
            {
                return EditorActionResult.Failed;
            }
            else
            {
                networkDeviceValidator = new UnmonitoredNetworkDeviceValidator(networkAddressValidator, networkDeviceDataObject);

                // Notifiers are switched off while the controls are filled from the object, then
                // switched back on once all values are in place.
                DeactivateValidationNotifiers();

                tbUserName.Text = networkDeviceDataObject.UserName;
                tbPassword.Text = networkDeviceDataObject.UserPassword;

                var deviceType = networkDeviceDataObject.DeviceType;
                var item = UnmonitoredDeviceTypeItemsDefinitions.Definitions.FirstOrDefault(comboBoxItem => comboBoxItem.DeviceType == deviceType);

                if (item == null)
                {
                    // Thrown when the stored type has no entry in the combo box definitions, so
                    // the editor cannot show it.
                    throw new ArgumentException($"Property DeviceType of {nameof(UnmonitoredNetworkDeviceDataObject)} has an unknown value {(int) networkDeviceDataObject.DeviceType}.");
                }

                comboBoxDeviceType.SelectedItem = item;
                // The box already matches the stored flag here, so checkBoxUseHttpsCheckedChanged
                // changes nothing and the port is not reset.
                checkBoxUseHttps.Checked = networkDeviceDataObject.UseHttps;

                InitNetworkAddressAndPort(deviceType);

                ActivateValidationNotifiers(networkDeviceDataObject);
                UpdateControlsVisibility(deviceType);

                return EditorActionResult.Succeeded;
            }
        }

        /// <summary>
        /// Fills the address and port from stored data. For non-Ssh types the force flag skips the
        /// port nudge, so loading does not register as a user change. For Ssh the whole stored
        /// string, port included, goes into the text box.
        /// </summary>
        private void InitNetworkAddressAndPort(UnmonitoredNetworkDeviceTypeEnum deviceType)
        {
            if (deviceType != UnmonitoredNetworkDeviceTypeEnum.Ssh)
            {
                // Set only without triggering change
                SetNonGartevoNetworkAddressAndPort(networkDeviceDataObject.NetworkAddress, true);
            }
            else
            {
                tbNetworkAddress.Text = networkDeviceDataObject.NetworkAddress;
                udPort.ResetText();
            }
        }

        /// <summary>
        /// Called when the user switches type. Switching to Ssh folds the port into the text; for
        /// example, port 8080 with text "cam" gives "cam:8080", because DefaultPort is 0 for Ssh.
        /// </summary>
        private void SetNetworkAddressAndPort(UnmonitoredNetworkDeviceTypeEnum newSelectedDeviceType)
        {
            if (newSelectedDeviceType != UnmonitoredNetworkDeviceTypeEnum.Ssh)
            {
                SetNonGartevoNetworkAddressAndPort(tbNetworkAddress.Text);
            }
            else
            {
                tbNetworkAddress.Text = NetworkAddressWithPort;
                udPort.ResetText();
            }
        }

        /// <summary>
        /// Without force this runs only when the previous type was Ssh, splitting a "host:port"
        /// text back into the two controls. If the port control already holds the parsed value, it
        /// is nudged by one (down at 65535) so the final assignment still changes the value and
        /// raises ValueChanged.
        /// </summary>
        private void SetNonGartevoNetworkAddressAndPort(string networkAddress, bool force = false)
        {
            if (force || networkDeviceDataObject.DeviceType == UnmonitoredNetworkDeviceTypeEnum.Ssh)
            {
                tbNetworkAddress.Text = ParseNetworkAddress(networkAddress, out int port);

                if (!force && (udPort.Value == port))
                {
                    if (udPort.Value < udPort.Maximum)
                    {
                        udPort.Value += 1;
                    }
                    else
                    {
                        udPort.Value -= 1;
                    }
                }

                udPort.Value = port;
            }
        }

        /// <summary>
        /// ValidateChildren runs the Validating events of the child controls, which include the
        /// notifier checks; the type is copied only if all of them pass.
        /// </summary>
        public EditorActionResult OnAccept()
        {
            if (ValidateChildren())
            {
                var newDeviceType = (UnmonitoredDeviceTypeItem) comboBoxDeviceType.SelectedItem;

                if (networkDeviceDataObject.DeviceType != newDeviceType.DeviceType)
                {
                    networkDeviceDataObject.DeviceType = newDeviceType.DeviceType;
                }

                return EditorActionResult.Succeeded;
            }
            return EditorActionResult.Failed;
        }

        /// <summary>
        /// Cancel turns the notifiers off without validating anything.
        /// </summary>
        public EditorActionResult OnCancel()
        {
            DeactivateValidationNotifiers();
            return EditorActionResult.Succeeded;
        }

        /// <summary>
        /// Leaving the editor is refused while any child control fails validation, so the user
        /// stays on the invalid input.
        /// </summary>
        public EditorActionResult OnDeActivate()
        {
            if (!ValidateChildren())
            {
                return EditorActionResult.Failed;
            }
            DeactivateValidationNotifiers();
            return EditorActionResult.Succeeded;
        }

        public Guid HelpId => new Guid(HelpIdAsString);

        /// <summary>
        /// The address getter shows only the host part, dropping the port. The setter appends the
        /// port unless the type is Ssh or the port is the default; for example, Custom with HTTPS
        /// and text "cam" stores "cam" at 443 and "cam:8443" at 8443.
        /// </summary>
        private void ActivateValidationNotifiers(UnmonitoredNetworkDeviceDataObject unmonNetworkDevice)
        {
            networkAddressNotifier.Activate(
                () => ParseNetworkAddress(unmonNetworkDevice.NetworkAddress, out int port),
                v =>
                {
                    if (DeviceType != UnmonitoredNetworkDeviceTypeEnum.Ssh && (udPort.Value != DefaultPort))
                    {
                        v = $"{v}:{udPort.Value}";
                    }

                    unmonNetworkDevice.NetworkAddress = v;
                });

            userNameNotifier.Activate(
                () => unmonNetworkDevice.UserName,
                v => unmonNetworkDevice.UserName = v);

            userPasswordNotifier.Activate(
                () => unmonNetworkDevice.UserPassword,
                v => unmonNetworkDevice.UserPassword = v);
        }

        /// <summary>
        /// Port that is left out of stored addresses: 80 for VideoJetConnect, 0 for Ssh (where no
        /// port is used), and for Custom 443 or 80 depending on the HTTPS box. Any other type gets
        /// 443.
        /// </summary>
        private int DefaultPort
        {
            get
            {
                var port = 443;

                switch (DeviceType)
                {
                    case UnmonitoredNetworkDeviceTypeEnum.VideoJetConnect:
                        port = 80;
                        break;

                    case UnmonitoredNetworkDeviceTypeEnum.Ssh:
                        port = 0;
                        break;

                    case UnmonitoredNetworkDeviceTypeEnum.Custom:
                        if (!checkBoxUseHttps.Checked)
                        {
                            port = 80;
                        }
                        break;
                }

                return port;
            }
        }

        private void DeactivateValidationNotifiers()
        {
            networkAddressNotifier.Deactivate();
            userNameNotifier.Deactivate();
            userPasswordNotifier.Deactivate();
        }

        /// <summary>
        /// Format is checked before uniqueness, so a malformed address never reaches the duplicate
        /// lookup.
        /// </summary>
        private void CheckNetworkAddress(object sender, ValidateEventArgs eventArgs)
        {
            var networkAddress = eventArgs.Text;

            if (!UnmonitoredNetworkDeviceValidator.IsNetworkAddressValid(networkAddress))
            {
                ShowMessageBox(Resources.ErrorMessageNetworkAddressIsInvalid);
                eventArgs.Result = false;
                return;
            }

            if (networkDeviceValidator.NetworkAddressAlreadyExists(networkAddress))
            {
                var nameOfConflictingDevice = networkDeviceValidator.NameOfConflictingDevice;

                var message = new StringBuilder(Resources.ErrorMessageNetworkAddressExistsAlready);
                // The conflicting device name is added after a blank line only when the validator
                // knows one.
                if (!string.IsNullOrWhiteSpace(nameOfConflictingDevice))
                {
                    message.AppendLine();
                    message.AppendLine();
                    message.Append(string.Format(Resources.NameOfConflictingDeviceFormat, nameOfConflictingDevice));
                }

                ShowMessageBox(message.ToString());
                eventArgs.Result = false;
            }
        }

        /// <summary>
        /// User name and password always pass; these callbacks exist so the notifiers still have a
        /// check to run.
        /// </summary>
        private static void CheckUserName(object sender, ValidateEventArgs e)
        {
            e.Result = true;
        }

        private static void CheckUserPassword(object sender, ValidateEventArgs e)
        {
            e.Result = true;
        }

        private static void ShowMessageBox(string message)
        {
            GuiHost.MessageBox.ShowError(message);
        }

        /// <summary>
        /// A port change counts as a user edit only when the combined address differs from what is
        /// stored; for example, returning to the stored port raises nothing.
        /// </summary>
        private void OnPortChanged(object sender, EventArgs e)
        {
            if (NetworkAddress != networkDeviceDataObject.NetworkAddress)
            {
                dataChangedNotifier.RaiseDataChanged(this, new DataChangedEventArgs(DataChangedAction.UserBased));
            }
        }

        /// <summary>
        /// The flag is written to the data object at once, and the port resets to the new default
        /// (443 or 80), which raises ValueChanged and so runs OnPortChanged.
        /// </summary>
        private void checkBoxUseHttpsCheckedChanged(object sender, EventArgs e)
        {
            if (networkDeviceDataObject.UseHttps != checkBoxUseHttps.Checked)
            {
                networkDeviceDataObject.UseHttps = checkBoxUseHttps.Checked;
                udPort.Value = DefaultPort;
            }
        }

        /// <summary>
        /// Builds the address the way the notifier setter stores it, so OnPortChanged can compare
        /// it with the stored value.
        /// </summary>
        private string NetworkAddress
        {
            get
            {
                var networkAddress = tbNetworkAddress.Text;

                if (DeviceType != UnmonitoredNetworkDeviceTypeEnum.Ssh && udPort.Value != DefaultPort)
                {
                    networkAddress = $"{networkAddress}:{udPort.Value}";
                }

                return networkAddress;
            }
        }

        /// <summary>
        /// Unlike NetworkAddress this does not leave out Ssh, because it is used while switching to
        /// Ssh to carry a non-default port into the text.
        /// </summary>
        private string NetworkAddressWithPort
        {
            get
            {
                var networkAddress = tbNetworkAddress.Text;

                if (udPort.Value != DefaultPort)
                {
                    networkAddress = $"{networkAddress}:{udPort.Value}";
                }

                return networkAddress;
            }
        }

        /// <summary>
        /// The SSH note appears only for Ssh and the HTTPS panel only for Custom. Other enum values
        /// leave both panels as they are.
        /// </summary>
        private void UpdateControlsVisibility(UnmonitoredNetworkDeviceTypeEnum deviceType)
        {
            switch (deviceType)
            {
                case UnmonitoredNetworkDeviceTypeEnum.VideoJetConnect:
                    panelSshUriNote.Visible = false;
                    panelUseHttps.Visible = false;
                    break;

                case UnmonitoredNetworkDeviceTypeEnum.Custom:
                    panelSshUriNote.Visible = false;
                    panelUseHttps.Visible = true;
                    break;

                case UnmonitoredNetworkDeviceTypeEnum.Ssh:
                    panelSshUriNote.Visible = true;
                    panelUseHttps.Visible = false;
                    break;
            }
        }

        private string ParseNetworkAddress(string networkAddress, out int port)
        {
            port = DefaultPort;

            var index = networkAddress.LastIndexOf(':');
            if (-1 != index)
            {
                var portString = networkAddress.Substring(index + 1);
                if (!string.IsNullOrEmpty(portString) && ushort.TryParse(portString, out ushort value))
                {
                    networkAddress = networkAddress.Substring(0, index);
                    port = value;
                }
            }
            return networkAddress;
        }
    }
}
