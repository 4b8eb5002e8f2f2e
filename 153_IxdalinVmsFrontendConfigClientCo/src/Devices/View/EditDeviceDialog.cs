/*
 * Shows a Windows Forms dialog for adding or editing a device, driven entirely by an
 * EditDeviceViewModel. The constructor reads the view model's flags to hide or disable rows and
 * groups, shrinks the form by the height the hidden parts no longer need, binds the input fields
 * to view model properties, builds the caption and then starts a connection test. Later view model
 * change notifications are moved onto the UI thread and refresh the state image, security boxes,
 * messages and enabled states. Closing with OK first waits for running work in a modal wait
 * dialog, then lets the view model's closing message confirm or cancel the close.
 */
using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Message = Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Model.Message;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.View {
    public class EditDeviceDialog : Form {
        /// <summary>
        /// Accepts only an EditDeviceViewModel and throws ArgumentException for any other
        /// IViewModel. InitializationDone is called on the model before any control exists, so
        /// every flag read below sees its initialized state.
        /// </summary>
        public EditDeviceDialog(IViewModel viewModel) {
            this.viewModel = viewModel as EditDeviceViewModel;
            if (this.viewModel == null) {
                throw new ArgumentException("viewModel has to be of type " + typeof(EditDeviceViewModel).Name);
            }

            viewModel.InitializationDone();

            InitializeComponent();

            // Needed for restoring dialog size when hiding groups.
            var identificationGroupHeight = identificationGroup.Height;
            // The security group height stays 0 unless that group is hidden, so the resize formula
            // below only removes it in that case.
            var credentialsGroupHeight = credentialsGroup.Height;
            var securityGroupHeight = 0;

            // A null DeviceTypeList hides the device type row, and a null UserName hides only the
            // user name row; the password row stays visible.
            var hasDeviceTypes = this.viewModel.DeviceTypeList != null;
            var hasCredentials = this.viewModel.UserName != null;

            deviceTypeComboBox.Visible = hasDeviceTypes;
            deviceTypeLabel.Visible = hasDeviceTypes;

            userNameTextBox.Visible = hasCredentials;
            userNameLabel.Visible = hasCredentials;

            networkAddressPanel.Enabled = this.viewModel.NetworkAddressEditable;
            userNameTextBox.Enabled = this.viewModel.UserNameEditable;
            passwordTextBox.Enabled = this.viewModel.PasswordEditable;
            portTextBox.Enabled = this.viewModel.PortEditable;

            // When the port is hidden the label switches to the plain address text; UseUrl,
            // checked next, overrides either label with the URL text.
            if (!this.viewModel.ShowPort) {
                portTextBox.Visible = false;
                networkAddressLabel.Text = Resource.NetworkAddressLabel;
            }

            if (this.viewModel.UseUrl) {
                networkAddressLabel.Text = Resource.UrlLabel;
            }

            if (!this.viewModel.StatePanelVisible) {
                stateLabel.Visible = false;
                statePanel.Visible = false;
            }

            
            // Three cases: the group is hidden; neither HTTPS nor UDP encryption is supported, so
            // both boxes end unchecked and disabled; or the boxes follow the model's current
            // values.
            if (this.viewModel.ShowSecurity == false) {
                securityGroup.Visible = false;
                securityGroupHeight = securityGroup.Height;
            } else if (this.viewModel.SupportsUDPEncryption == false && this.viewModel.SupportsHttps == false) {
                UpdateSecurityBoxes(false, false, false, this.viewModel.CanChangeConnectionSecurity);
            } else {
                UpdateSecurityBoxes(
                    this.viewModel.SecureConnection,
                    this.viewModel.CheckAuthenticity,
                    this.viewModel.SupportsHttps,
                    this.viewModel.CanChangeConnectionSecurity);
            }

            // Hide the check authenticity checkbox
            cbCheckAuthenticity.Visible = false;

            // Fit the groups to their content, to get correct Height values
            identificationGroup.PerformLayout();
            credentialsGroup.PerformLayout();
            securityGroup.PerformLayout();


            // Groups were measured before hiding rows, so the form shrinks by the difference.
            // Example: identification 120 to 90, credentials 150 to 150, security hidden at 60
            // gives Height - (120 + 150 + 60) + (90 + 150), a 90 pixel reduction.
            Height = Height - (identificationGroupHeight + credentialsGroupHeight + securityGroupHeight) + (identificationGroup.Height + credentialsGroup.Height);
            // Subscribed before Connect is called below, so state changes caused by that first
            // test reach the dialog.
            this.viewModel.PropertyChanged += OnViewModelPropertyChanged;

            displayNameTextBox.DataBindings.Add("Text", this.viewModel, "DisplayName");
            networkAddressTextBox.DataBindings.Add("Text", this.viewModel, "NetworkAddress");
            userNameTextBox.DataBindings.Add("Text", this.viewModel, "UserName");
            passwordTextBox.DataBindings.Add("Text", this.viewModel, "Password");

            passwordTextBox.SetInvalidCharacterValidationOnly(DeviceTreeValidationProvider.ForbiddenPasswordCharacters, DeviceTreeValidationProvider.ForbiddenPasswordCharactersValidationMessage, AllowedCharSet.Basic);

            // This must stay the only binding on the port box, because the Leave handler below
            // writes DataBindings[0].
            portTextBox.DataBindings.Add("Value", this.viewModel, "Port");
            cbSecureConnection.CheckedChanged += OnSecureConnectionCheckChanged;


            // Write the port value when leaving the field, since the port may also be changed by other fields (type, URL)
            portTextBox.Leave += (a, b) => portTextBox.DataBindings[0].WriteValue();

            if (this.viewModel.DeviceTypeList != null) {
                deviceTypeComboBox.DisplayMember = ListItem.DisplayTextPropertyName;
                deviceTypeComboBox.ValueMember = ListItem.ValuePropertyName;
                deviceTypeComboBox.DataSource = this.viewModel.DeviceTypeList;
                deviceTypeComboBox.Enabled = this.viewModel.DeviceTypeEditable;

                // OnPropertyChanged pushes a new selection to the model immediately instead of
                // waiting for validation.
                deviceTypeComboBox.DataBindings.Add("SelectedValue", this.viewModel, "DeviceType", false, DataSourceUpdateMode.OnPropertyChanged);
            }

            // Use Height of grid minus Height in Designer of designer provided propertiesGroup GroupBox
            SetPropertiesControl(new DevicePropertiesGrid(this.viewModel.Properties));

            FormBorderStyle = FormBorderStyle.Sizable;

            // The mode text is used as a format string whose placeholder takes the category or
            // subcategory text. An enum value missing from EnumToString throws
            // KeyNotFoundException here.
            var mode = EnumToString[this.viewModel.EditMode];
            var type = this.viewModel.DeviceSubCategory == DeviceSubCategory.None
                ? EnumToString[this.viewModel.DeviceCategory]
                : EnumToString[this.viewModel.DeviceSubCategory];
            Text = string.Format(mode, type);

            displayNameTextBox.SetInvalidCharacters(DeviceTreeValidationProvider.ForbiddenCharacters, DeviceTreeValidationProvider.ForbiddenCharactersMessage, AllowedCharSet.HandleAsSpace);

            // Applies the initial masking from the checkbox state; the sender and event arguments
            // are unused.
            UpdatePasswordVisibility(null, null);

            UpdateMessage();
            UpdateStateImage();
            // Starts the connection test last, after handlers and the initial state display are in
            // place.
            this.viewModel.Connect();
        }

        /// <summary>
        /// Grows the form so the properties group fits the control's preferred height plus the
        /// message panel. Example: Height 500, display rectangle 100, message panel 40, preferred
        /// height 200 gives 500 - 100 + 5 + 40 + 200 = 645. A null control hides the group and
        /// removes its full height.
        /// </summary>
        private void SetPropertiesControl(Control control) {
            if (control != null) {
                Height = Height - propertiesGroup.DisplayRectangle.Height + 5 + messagePanel.Height + control.GetPreferredSize(control.Size).Height;

                control.Dock = DockStyle.Fill;
                propertiesGroup.Controls.Add(control);
            } else {
                Height -= propertiesGroup.Height;
                propertiesGroup.Visible = false;
            }
        }

        /// <summary>
        /// Notifications may arrive on another thread; BeginInvoke queues the same call on the UI
        /// thread without blocking the sender.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (InvokeRequired) {
                BeginInvoke(new Action(() => OnViewModelPropertyChanged(sender, e)));
            } else {
                if (e.PropertyName == "PingState") {
                    UpdateStateImage();
                }

                if (e.PropertyName == "SupportsHttps") {
                    UpdateSecurityBoxes(
                        viewModel.SecureConnection,
                        viewModel.CheckAuthenticity,
                        viewModel.SupportsHttps,
                        viewModel.CanChangeConnectionSecurity);
                }

                if (e.PropertyName == "Messages") {
                    UpdateMessage();
                }

                if (e.PropertyName == "DeviceTypeEditable") {
                    deviceTypeComboBox.Enabled = ((EditDeviceViewModel) sender).DeviceTypeEditable;
                }

                // Only an EditVsgViewModel exposes this availability flag, so other models leave
                // the checkbox as it is.
                if (e.PropertyName == EditVsgViewModel.SecureConnectionAvailablePropertyName) {
                    var model = viewModel as EditVsgViewModel;
                    if (model != null) {
                        cbSecureConnection.Enabled = model.SecureConnectionAvailable;
                    }
                }

                if (e.PropertyName == "PortEditable") {
                    portTextBox.Enabled = viewModel.PortEditable;
                }

                // Exchange takes and clears the wait dialog atomically, so it is disposed at most
                // once once the work has finished.
                if (e.PropertyName == "IsWorkInProgress" && !viewModel.IsWorkInProgress) {
                    var waitDialog = Interlocked.Exchange(ref waitDeviceCapabilitiesDialog, null);
                    if (waitDialog != null) {
                        waitDialog.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Without HTTPS the secure box is disabled, keeping its checked state, and the
        /// authenticity box is unchecked and disabled. With HTTPS the secure box takes the given
        /// value and is enabled.
        /// </summary>
        private void UpdateSecurityBoxes(bool secureConnection, bool checkAuthenticity, bool supportsHttps, bool canChangeConnectionSecurity) {
            if (cbSecureConnection == null) {
                return;
            }
            if (!supportsHttps) {
                cbSecureConnection.Enabled = false;
                cbCheckAuthenticity.Checked = false;
                cbCheckAuthenticity.Enabled = false;
            } else {
                cbSecureConnection.Checked = secureConnection;
                cbSecureConnection.Enabled = true;
                cbCheckAuthenticity.Enabled = checkAuthenticity;
                cbCheckAuthenticity.Enabled = false;
            }
            // Clears the enabled state when security may not be changed. Example: HTTPS supported
            // but no permission leaves the box showing its value, disabled.
            cbSecureConnection.Enabled &= canChangeConnectionSecurity;
        }

        private void OnTestButtonClick(object sender, EventArgs e) {
            // Ignores clicks while a test is pending so a running test is not restarted.
            if (viewModel.PingState != PingState.Pending) {
                viewModel.Connect();
            }
        }

        private void UpdateStateImage() {
            // Maps each ping state to a caption and icon; an unlisted state clears both.
            switch (viewModel.PingState) {
                case PingState.Unknown:
                    UpdateStateImage(Resource.StateUnknown, Resource.StateUnknownDevice);
                    break;
                case PingState.Pending:
                    UpdateStateImage(Resource.StatePending, Resource.Sandglass_24);
                    break;
                case PingState.Ok:
                    UpdateStateImage(Resource.StateAuthenticated, Resource.StatePWprotectedOK);
                    break;
                case PingState.Locked:
                    UpdateStateImage(Resource.StateLocked, Resource.StatePWprotectedFailed);
                    break;
                case PingState.Unreachable:
                    UpdateStateImage(Resource.StateNotReachable, Resource.StateRedcross);
                    break;
                case PingState.NeedsInitialPassword:
                    UpdateStateImage(Resource.StateNeedsInitialPassword, Resource.StateInitialPasswordMode);
                    break;
                default:
                    UpdateStateImage("", null);
                    break;
            }
        }

        private void UpdateStateImage(string text, Image image) {
            stateValue.Text = text;
            stateImage.Image = image;
        }

        private void UpdateMessage() {
            // A null message list is treated as empty, which hides the panel and enables OK.
            var messages = (viewModel.Messages ?? new Message[0]).ToArray();

            if (messages.Any(x => x.Text != null)) {
                // Warning or Attention gives the bordered, highlighted look, but only a Warning
                // disables the OK button below.
                bool error = messages.Any(x => x.Level == MessageLevel.Warning || x.Level == MessageLevel.Attention);

                messageLabel.Text = messages.Where(x => x.Text != null).Aggregate(new StringBuilder(), (acc, next) => acc.AppendLine(next.Text)).ToString();
                messageLabel.BorderStyle = error ? BorderStyle.FixedSingle : BorderStyle.None;
                messageLabel.BackColor = error ? SystemColors.Info : SystemColors.ButtonFace;
                messagePanel.Visible = true;

                using (Graphics graphics = this.CreateGraphics()) {
                    // The panel height is the text height wrapped to the label width, plus 24
                    // pixels of padding.
                    messagePanel.Height = (int)graphics.MeasureString(messageLabel.Text, messageLabel.Font, messageLabel.Width).Height + 24;
                }
            } else {
                messageLabel.Text = "";
                messagePanel.Visible = false;
            }
            okButton.Enabled = messages.All(x => x.Level != MessageLevel.Warning);
        }

        private void UpdatePasswordVisibility(object sender, EventArgs e) {
            passwordTextBox.UseSystemPasswordChar = !showPasswordCheckBox.Checked;
        }

        /// <summary>
        /// Sealing the override ensures the Text assignment in the constructor cannot reach a
        /// derived override; both accessors just forward to the base form.
        /// </summary>
        public override sealed string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
            }
        }

        /// <summary>
        /// Does nothing, not even the base call, when e is null. Any close other than OK ends
        /// running work through FinishWorkInProgress.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            if (e != null) {
                base.OnClosing(e);
                if (DialogResult == DialogResult.OK) {
                    if (viewModel.IsWorkInProgress) {
                        // The field is set before the modal ShowDialog so the change handler can
                        // find and dispose this dialog when the work ends.
                        waitDeviceCapabilitiesDialog = new WaitDeviceCapabilities {
                            MessageText = Resource.DeviceCapabilitiesScanning
                        };
                        waitDeviceCapabilitiesDialog.ShowDialog();
                    }

                    // An Abort message always keeps the dialog open. Any other level except
                    // Available asks OK or Cancel, and Cancel keeps it open. Available shows
                    // information and only cancels if that box returns Cancel.
                    var closingMessage = viewModel.GetClosingMessage();
                    if (closingMessage != null) {
                        if (closingMessage.Level == MessageLevel.Abort) {
                            MessageBox.ShowInformation(closingMessage.Text);
                            e.Cancel = true;
                        }

                        else if (closingMessage.Level != MessageLevel.Available && MessageBox.ShowExclamationOKCancel(closingMessage.Text) == DialogResult.Cancel) {
                            e.Cancel = true;
                        }

                        else if (closingMessage.Level == MessageLevel.Available && MessageBox.ShowInformation(closingMessage.Text) == DialogResult.Cancel) {
                            e.Cancel = true;
                        }
                    }
                } else {
                    viewModel.FinishWorkInProgress();
                }
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e) {
            // KeyPreview lets the form see Return before the focused control does.
            if (e.KeyCode == Keys.Return) {
                // Manually write pending field value. Otherwise it will not be written if the form is closed with [enter].
                var control = ControlHelper.FindFocusedControl(this);
                if (control != null) {
                    foreach (Binding binding in control.DataBindings) {
                        binding.WriteValue();
                    }
                }
            }
        }

        private void OnSecureConnectionCheckChanged(object sender, EventArgs e) {
            // Pushes the checkbox into the model by hand; this box has no data binding.
            viewModel.SecureConnection = cbSecureConnection.Checked;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, with texts and positions from the form's resources. The main panel
        /// rows are identification, credentials, security, properties and messages. The port
        /// maximum is 65535. The OK button's DialogResult closes the form with OK and runs
        /// OnClosing. The border is fixed here and made sizable by the constructor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditDeviceDialog));
            this.propertiesGroup = new System.Windows.Forms.GroupBox();
            this.credentialsGroup = new System.Windows.Forms.GroupBox();
            this.credentialsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.userNameTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.showPasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.stateLabel = new System.Windows.Forms.Label();
            this.statePanel = new System.Windows.Forms.Panel();
            this.stateImage = new System.Windows.Forms.PictureBox();
            this.stateValue = new System.Windows.Forms.Label();
            this.testButton = new System.Windows.Forms.Button();
            this.identificationGroup = new System.Windows.Forms.GroupBox();
            this.identificationLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.displayNameLabel = new System.Windows.Forms.Label();
            this.displayNameTextBox = new System.Windows.Forms.TextBox();
            this.networkAddressLabel = new System.Windows.Forms.Label();
            this.networkAddressPanel = new System.Windows.Forms.Panel();
            this.portTextBox = new System.Windows.Forms.NumericUpDown();
            this.networkAddressTextBox = new System.Windows.Forms.TextBox();
            this.deviceTypeLabel = new System.Windows.Forms.Label();
            this.deviceTypeComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.messageLabel = new System.Windows.Forms.Label();
            this.securityGroup = new System.Windows.Forms.GroupBox();
            this.cbCheckAuthenticity = new System.Windows.Forms.CheckBox();
            this.cbSecureConnection = new System.Windows.Forms.CheckBox();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.credentialsGroup.SuspendLayout();
            this.credentialsLayoutPanel.SuspendLayout();
            this.statePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stateImage)).BeginInit();
            this.identificationGroup.SuspendLayout();
            this.identificationLayoutPanel.SuspendLayout();
            this.networkAddressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portTextBox)).BeginInit();
            this.mainPanel.SuspendLayout();
            this.messagePanel.SuspendLayout();
            this.securityGroup.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertiesGroup
            // 
            resources.ApplyResources(this.propertiesGroup, "propertiesGroup");
            this.propertiesGroup.Name = "propertiesGroup";
            this.propertiesGroup.TabStop = false;
            // 
            // credentialsGroup
            // 
            resources.ApplyResources(this.credentialsGroup, "credentialsGroup");
            this.credentialsGroup.Controls.Add(this.credentialsLayoutPanel);
            this.credentialsGroup.Name = "credentialsGroup";
            this.credentialsGroup.TabStop = false;
            // 
            // credentialsLayoutPanel
            // 
            resources.ApplyResources(this.credentialsLayoutPanel, "credentialsLayoutPanel");
            this.credentialsLayoutPanel.Controls.Add(this.userNameLabel, 0, 0);
            this.credentialsLayoutPanel.Controls.Add(this.userNameTextBox, 1, 0);
            this.credentialsLayoutPanel.Controls.Add(this.passwordLabel, 0, 1);
            this.credentialsLayoutPanel.Controls.Add(this.passwordTextBox, 1, 1);
            this.credentialsLayoutPanel.Controls.Add(this.showPasswordCheckBox, 1, 2);
            this.credentialsLayoutPanel.Controls.Add(this.stateLabel, 0, 3);
            this.credentialsLayoutPanel.Controls.Add(this.statePanel, 1, 3);
            this.credentialsLayoutPanel.Name = "credentialsLayoutPanel";
            // 
            // userNameLabel
            // 
            resources.ApplyResources(this.userNameLabel, "userNameLabel");
            this.userNameLabel.Name = "userNameLabel";
            // 
            // userNameTextBox
            // 
            resources.ApplyResources(this.userNameTextBox, "userNameTextBox");
            this.userNameTextBox.Name = "userNameTextBox";
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            // 
            // showPasswordCheckBox
            // 
            resources.ApplyResources(this.showPasswordCheckBox, "showPasswordCheckBox");
            this.showPasswordCheckBox.Name = "showPasswordCheckBox";
            this.showPasswordCheckBox.UseVisualStyleBackColor = true;
            this.showPasswordCheckBox.CheckedChanged += new System.EventHandler(this.UpdatePasswordVisibility);
            // 
            // stateLabel
            // 
            resources.ApplyResources(this.stateLabel, "stateLabel");
            this.stateLabel.Name = "stateLabel";
            // 
            // statePanel
            // 
            this.statePanel.Controls.Add(this.stateImage);
            this.statePanel.Controls.Add(this.stateValue);
            this.statePanel.Controls.Add(this.testButton);
            resources.ApplyResources(this.statePanel, "statePanel");
            this.statePanel.Name = "statePanel";
            // 
            // stateImage
            // 
            resources.ApplyResources(this.stateImage, "stateImage");
            this.stateImage.Name = "stateImage";
            this.stateImage.TabStop = false;
            // 
            // stateValue
            // 
            resources.ApplyResources(this.stateValue, "stateValue");
            this.stateValue.Name = "stateValue";
            // 
            // testButton
            // 
            resources.ApplyResources(this.testButton, "testButton");
            this.testButton.Name = "testButton";
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Click += new System.EventHandler(this.OnTestButtonClick);
            // 
            // identificationGroup
            // 
            resources.ApplyResources(this.identificationGroup, "identificationGroup");
            this.identificationGroup.Controls.Add(this.identificationLayoutPanel);
            this.identificationGroup.Name = "identificationGroup";
            this.identificationGroup.TabStop = false;
            // 
            // identificationLayoutPanel
            // 
            resources.ApplyResources(this.identificationLayoutPanel, "identificationLayoutPanel");
            this.identificationLayoutPanel.Controls.Add(this.displayNameLabel, 0, 0);
            this.identificationLayoutPanel.Controls.Add(this.displayNameTextBox, 1, 0);
            this.identificationLayoutPanel.Controls.Add(this.networkAddressLabel, 0, 1);
            this.identificationLayoutPanel.Controls.Add(this.networkAddressPanel, 1, 1);
            this.identificationLayoutPanel.Controls.Add(this.deviceTypeLabel, 0, 2);
            this.identificationLayoutPanel.Controls.Add(this.deviceTypeComboBox, 1, 2);
            this.identificationLayoutPanel.Name = "identificationLayoutPanel";
            // 
            // displayNameLabel
            // 
            resources.ApplyResources(this.displayNameLabel, "displayNameLabel");
            this.displayNameLabel.Name = "displayNameLabel";
            // 
            // displayNameTextBox
            // 
            resources.ApplyResources(this.displayNameTextBox, "displayNameTextBox");
            this.displayNameTextBox.Name = "displayNameTextBox";
            // 
            // networkAddressLabel
            // 
            resources.ApplyResources(this.networkAddressLabel, "networkAddressLabel");
            this.networkAddressLabel.Name = "networkAddressLabel";
            // 
            // networkAddressPanel
            // 
            this.networkAddressPanel.Controls.Add(this.portTextBox);
            this.networkAddressPanel.Controls.Add(this.networkAddressTextBox);
            resources.ApplyResources(this.networkAddressPanel, "networkAddressPanel");
            this.networkAddressPanel.Name = "networkAddressPanel";
            // 
            // portTextBox
            // 
            resources.ApplyResources(this.portTextBox, "portTextBox");
            this.portTextBox.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.portTextBox.Name = "portTextBox";
            // 
            // networkAddressTextBox
            // 
            resources.ApplyResources(this.networkAddressTextBox, "networkAddressTextBox");
            this.networkAddressTextBox.Name = "networkAddressTextBox";
            // 
            // deviceTypeLabel
            // 
            resources.ApplyResources(this.deviceTypeLabel, "deviceTypeLabel");
            this.deviceTypeLabel.Name = "deviceTypeLabel";
            // 
            // deviceTypeComboBox
            // 
            resources.ApplyResources(this.deviceTypeComboBox, "deviceTypeComboBox");
            this.deviceTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.deviceTypeComboBox.FormattingEnabled = true;
            this.deviceTypeComboBox.Name = "deviceTypeComboBox";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Controls.Add(this.identificationGroup, 0, 0);
            this.mainPanel.Controls.Add(this.credentialsGroup, 0, 1);
            this.mainPanel.Controls.Add(this.messagePanel, 0, 4);
            this.mainPanel.Controls.Add(this.propertiesGroup, 0, 3);
            this.mainPanel.Controls.Add(this.securityGroup, 0, 2);
            this.mainPanel.Name = "mainPanel";
            // 
            // messagePanel
            // 
            this.messagePanel.Controls.Add(this.messageLabel);
            resources.ApplyResources(this.messagePanel, "messagePanel");
            this.messagePanel.Name = "messagePanel";
            // 
            // messageLabel
            // 
            this.messageLabel.BackColor = System.Drawing.SystemColors.Info;
            this.messageLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.messageLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.messageLabel.Name = "messageLabel";
            // 
            // securityGroup
            // 
            resources.ApplyResources(this.securityGroup, "securityGroup");
            this.securityGroup.Controls.Add(this.cbCheckAuthenticity);
            this.securityGroup.Controls.Add(this.cbSecureConnection);
            this.securityGroup.Name = "securityGroup";
            this.securityGroup.TabStop = false;
            // 
            // cbCheckAuthenticity
            // 
            resources.ApplyResources(this.cbCheckAuthenticity, "cbCheckAuthenticity");
            this.cbCheckAuthenticity.Name = "cbCheckAuthenticity";
            this.cbCheckAuthenticity.UseVisualStyleBackColor = true;
            // 
            // cbSecureConnection
            // 
            this.cbSecureConnection.CausesValidation = false;
            resources.ApplyResources(this.cbSecureConnection, "cbSecureConnection");
            this.cbSecureConnection.Name = "cbSecureConnection";
            this.cbSecureConnection.UseVisualStyleBackColor = true;
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.buttonsPanel, "buttonsPanel");
            this.buttonsPanel.Name = "buttonsPanel";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.buttonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditDeviceDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.credentialsGroup.ResumeLayout(false);
            this.credentialsGroup.PerformLayout();
            this.credentialsLayoutPanel.ResumeLayout(false);
            this.credentialsLayoutPanel.PerformLayout();
            this.statePanel.ResumeLayout(false);
            this.statePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stateImage)).EndInit();
            this.identificationGroup.ResumeLayout(false);
            this.identificationGroup.PerformLayout();
            this.identificationLayoutPanel.ResumeLayout(false);
            this.identificationLayoutPanel.PerformLayout();
            this.networkAddressPanel.ResumeLayout(false);
            this.networkAddressPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portTextBox)).EndInit();
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.messagePanel.ResumeLayout(false);
            this.securityGroup.ResumeLayout(false);
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Keys are boxed values of several enums, and boxed enums compare by type and value, so
        /// members of different enums with the same number do not collide.
        /// </summary>
        private static readonly IDictionary<object, string> EnumToString = new Dictionary<object, string> {
            {EditMode.Add, Resource.CaptionAdd},
            {EditMode.Edit, Resource.CaptionEdit},
            {DeviceCategory.Encoder, Resource.DeviceCategoryEncoder},
            {DeviceCategory.Decoder, Resource.DeviceCategoryDecoder},
            {DeviceCategory.Vrm, Resource.DeviceCategoryVrm},
            {DeviceCategory.Vsg, Resource.DeviceCategoryVsg},
            {DeviceSubCategory.BvipEncoder, Resource.EncoderSubCategoryIxdalin},
            {DeviceSubCategory.OnvifEncoder, Resource.EncoderSubCategoryOnvif},
            {DeviceSubCategory.JpegEncoder, Resource.EncoderSubCategoryJpeg},
            {DeviceSubCategory.RtspEncoder, Resource.EncoderSubCategoryRtsp},            
        };

        /// <summary>
        /// Set once in the constructor and never null afterwards.
        /// </summary>
        private readonly EditDeviceViewModel viewModel;
        /// <summary>
        /// Set on the UI thread in OnClosing and cleared when IsWorkInProgress turns false.
        /// </summary>
        private WaitDeviceCapabilities waitDeviceCapabilitiesDialog;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox propertiesGroup;
        private System.Windows.Forms.GroupBox credentialsGroup;
        private System.Windows.Forms.PictureBox stateImage;
        private System.Windows.Forms.Button testButton;
        private System.Windows.Forms.CheckBox showPasswordCheckBox;
        private System.Windows.Forms.GroupBox identificationGroup;
        private System.Windows.Forms.TextBox networkAddressTextBox;
        private System.Windows.Forms.TextBox displayNameTextBox;
        private System.Windows.Forms.Label networkAddressLabel;
        private System.Windows.Forms.Label displayNameLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label stateValue;
        private System.Windows.Forms.TableLayoutPanel identificationLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel mainPanel;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.TableLayoutPanel credentialsLayoutPanel;
        private System.Windows.Forms.Label userNameLabel;
        private System.Windows.Forms.TextBox userNameTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Label stateLabel;
        private System.Windows.Forms.Panel statePanel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.Panel networkAddressPanel;
        private NumericUpDown portTextBox;
        private Label deviceTypeLabel;
        private ComboBox deviceTypeComboBox;
        private GroupBox securityGroup;
        private CheckBox cbCheckAuthenticity;
        private CheckBox cbSecureConnection;
    }
}
