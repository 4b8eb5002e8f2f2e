/*
 * Shows a dialog that lists devices from an empty-password check and applies one default password
 * to every reachable one. TriggerRefreshStatesAndRebuildGrid clears the grid and starts
 * ICheckEmptyPasswordsManager with four callbacks. Each callback posts through the
 * SynchronizationContext captured in the constructor to add a row to the grid's BindingSource
 * and/or step the progress bar. When the bar reaches its maximum, the check is stopped and Apply
 * is enabled only if some row is Unprotected and the password passes the rules;
 * InitDialogWithScanResult fills the grid in one go instead. Apply sends the password through
 * IPasswordChanger, and also through IVrmPasswordUpdater for VRM rows, feeding results to a
 * feedback dialog and back into the rows. On close, the password and enforcement flag are copied
 * back to the system settings object.
 */
using Ixdalin.Configuration;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Config.DeviceStatePinger;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Config.VcsConfigurator.View;
using Ixdalin.Vms.Config.VcsConfigurator.View.Imp;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinProgressBar;
using log4net;
using ObjectRepository.Packages.Objects;
using ObjectRepository.Packages.SystemSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.VcsConfigurator.DefaultPassword
{
    /// <summary>
    /// Construct on the UI thread: the context captured then is where every checker and
    /// password-change callback posts its grid updates.
    /// </summary>
    internal class DefaultPasswordDialog : Form
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DefaultPasswordDialog));

        /// <summary>
        /// Row store bound to the grid; FindAllDevices casts every item to DefaultPasswordDevice,
        /// so only that type may be added.
        /// </summary>
        private readonly BindingSource devicesDataSource;
        private readonly IPasswordChanger passwordChanger;
        private readonly ICheckEmptyPasswordsManager checkEmptyPasswordsManager;
        private readonly IVrmPasswordUpdater vrmPasswordUpdater;
        private readonly ICallSequencerManager callSequencerManager;
        private readonly IApplyFeedbackDialogFactory applyFeedbackDialogFactory;
        /// <summary>
        /// Captured at construction; all background callbacks run their UI work through Post on it.
        /// </summary>
        private readonly SynchronizationContext context;
        /// <summary>
        /// Disabled while a check runs and re-enabled by CheckPasswordsFinished.
        /// </summary>
        private readonly ToolBase refreshStatesButton;
        /// <summary>
        /// Input to each refresh; its Count becomes the progress maximum, so a check counts as
        /// finished only after that many callbacks have stepped the bar.
        /// </summary>
        private readonly List<DeviceData> pingableDevices;
        private readonly SystemSettingsDataObject systemSettingsDo;
        private readonly bool automaticCloseOnApply;
        /// <summary>
        /// Text restored when an edit pushes the password past 19 characters; it tracks length
        /// only, not the character rules.
        /// </summary>
        private string lastValidPassword;

        /// <summary>
        /// Number shown in the counter label; reset by a refresh and raised only when a row is
        /// added.
        /// </summary>
        private int devicesCount;
        /// <summary>
        /// Cached result of CheckUprotectedDevices, recomputed after a check completes and after a
        /// non-closing apply.
        /// </summary>
        private bool anyUnprotectedDevice;
        /// <summary>
        /// Set in OnLoad and cleared in OnClosed; balloons at check completion are shown only while
        /// it is set.
        /// </summary>
        private bool isOpen;

        //Grid column keys
        private const string ColumnKeyChangePasswordAwareDevice = "ChangePasswordAwareDevice";
        private const string ColumnKeyDeviceClass = "DeviceClass";
        private const string ColumnKeyState = "State";
        private const string ColumnKeyDisplayName = "DisplayName";
        private const string ColumnKeyDescriptor = "Descriptor";
        private const string ColumnKeyProtocol = "Protocol";
        private const string ColumnKeyIpAddress = "IpAddress";
        private const string ColumnKeyPassword = "Password";
        private const string ColumnKeyUserPassword = "UserPassword";
        private const string ColumnKeyLivePassword = "LivePassword";
        private const string ColumnKeyChangeLivePassword = "ChangeLivePassword";
        private const string ColumnKeyChangeUserPassword = "ChangeUserPassword";
        private const string ColumnKeyChangeServicePassword = "ChangeServicePassword";
        private const string ColumnKeyChangePasswordEnforcement = "ChangePasswordEnforcement";
        /// <summary>
        /// Same message is used for the text box balloon, the forbidden-character filter and the
        /// apply-time check.
        /// </summary>
        public static readonly string ForbiddenDefaultPasswordCharactersMessage = DeviceTreeValidationProvider.DefaultPasswordRulesMessage;

        private IContainer components;
        private UltraToolbarsManager toolbarManager;
        private Panel DefaultPasswordDialog_Fill_Panel;
        private UltraToolbarsDockArea _DefaultPasswordDialog_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _DefaultPasswordDialog_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _DefaultPasswordDialog_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom;
        private Panel panel1;
        private Button btnApply;
        private Button btnClose;
        private UltraGrid devicesGrid;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox2;
        private CheckBox cbShowPasswords;
        private TextBox tbDefaultPassword;
        private Label label1;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private Label description;
        private Label lbDeviceCounter;
        private Label filterIndicatorLabel;
        private UltraProgressBar pbRefreshState;
        private CheckBox cbEnforcePassword;
        private TextBox tbConfirmPassword;
        private Label labelConfirmPassword;

        /// <summary>
        /// Creates device list a fills it with a MT search result.
        /// </summary>
        /// <param name="systemSettingsDo">The system settings data object</param>
        /// <param name="pingableDevices">The device that shall be merged.</param>
        /// <param name="checkEmptyPasswords">ICheckEmptyPasswordsManager for empty password check</param>
        /// <param name="passwordChanger">IPasswordChanger for Live/User/ServicePassword setting</param>
        /// <param name="vrmPasswordUpdater">Password updater for VRM devices</param>
        /// <param name="callSequencerManager">The rcp call sequencer.</param>
        /// <param name="applyFeedbackDialogFactory">Dialog Factory that shows apply result</param>
        /// <param name="automaticCloseOnApply">true to close the dialog on apply automatically.</param>
        public DefaultPasswordDialog(SystemSettingsDataObject systemSettingsDo, List<DeviceData> pingableDevices,
                                     ICheckEmptyPasswordsManager checkEmptyPasswords,
                                     IPasswordChanger passwordChanger,
                                     IVrmPasswordUpdater vrmPasswordUpdater,
                                     ICallSequencerManager callSequencerManager,
                                     IApplyFeedbackDialogFactory applyFeedbackDialogFactory,
                                     bool automaticCloseOnApply)
        {
            // Captured before anything else so the callbacks passed to the checker can marshal
            // back to this thread.
            context = SynchronizationContext.Current;
            this.pingableDevices = pingableDevices;
            checkEmptyPasswordsManager = checkEmptyPasswords;
            this.passwordChanger = passwordChanger;
            this.vrmPasswordUpdater = vrmPasswordUpdater;
            this.callSequencerManager = callSequencerManager;
            this.applyFeedbackDialogFactory = applyFeedbackDialogFactory;
            this.systemSettingsDo = systemSettingsDo;
            this.automaticCloseOnApply = automaticCloseOnApply;

            InitializeComponent();

            // Visible columns, all read-only; the device class and state columns get image
            // renderers in InitializeColumns.
            AddGridColumn(ColumnKeyDeviceClass, Resources.DevicesGridColumn_DeviceClass, 40, false, false);
            AddGridColumn(ColumnKeyState,       Resources.DevicesGridColumn_State,       40, false, false);
            AddGridColumn(ColumnKeyDisplayName, Resources.DevicesGridColumn_DisplayName, 120, false, false);
            AddGridColumn(ColumnKeyDescriptor,  Resources.DevicesGridColumn_Descriptor,  70,  false, false);
            AddGridColumn(ColumnKeyIpAddress,   Resources.DevicesGridColumn_IpAddress,   70,  false, false);
            AddGridColumn(ColumnKeyPassword,    Resources.DevicesGridColumn_Password,    70,  false, false);

            // Hidden columns. Protocol uses its key as caption; the rest use literal captions, and
            // two pairs share the same caption text.
            AddGridColumn(ColumnKeyProtocol,              ColumnKeyProtocol,    70,  false, true);
            AddGridColumn(ColumnKeyUserPassword,          "User Password",      70,  false, true);
            AddGridColumn(ColumnKeyLivePassword,          "Live Password",      70,  false, true);
            AddGridColumn(ColumnKeyChangeLivePassword,    "Live Password",      70,  false, true);
            AddGridColumn(ColumnKeyChangeUserPassword,    "User Password",      70,  false, true);
            AddGridColumn(ColumnKeyChangeServicePassword, "Service Password",   70,  false, true);
            AddGridColumn(ColumnKeyChangePasswordAwareDevice, "Change Aware",   70, false, true);
            AddGridColumn(ColumnKeyChangePasswordEnforcement, "Change Password Enforcement", 70, false, true);

            // Init grid
            ToolbarHelper.Init(toolbarManager);
            // Subscribed before DataSource is assigned below, so the column setup runs when
            // binding initializes the layout.
            devicesGrid.InitializeLayout +=
                (a, b) => { InitializeColumns(); };
            GridHelper.Init(devicesGrid, true);

            // Return on an active cell requests edit mode.
            devicesGrid.KeyActionMappings.Add(
                    new GridKeyActionMapping(Keys.Return,
                                             UltraGridAction.EnterEditMode,
                                             0,
                                             UltraGridState.Cell,
                                             0,
                                             0));

            // init datasource
            devicesDataSource = new BindingSource();
            devicesGrid.DataSource = devicesDataSource;

            // Key must match the tool registered in InitializeComponent.
            refreshStatesButton = toolbarManager.Tools["RefreshStatesTool"];
            refreshStatesButton.ToolClick += OnRefreshStatesClick;

            // Text is set before TextChanged is subscribed, so the stored default does not trigger
            // length or rule checks here.
            tbDefaultPassword.Text = systemSettingsDo.DefaultPassword;
            TextBoxHelper.SetInvalidCharacters(tbDefaultPassword,
                                               DeviceTreeValidationProvider.ForbiddenPasswordCharacters,
                                               ForbiddenDefaultPasswordCharactersMessage,
                                               AllowedCharSet.Ascii);
            
            tbDefaultPassword.TextChanged += OnDefaultPasswordTextChanged;
            // Confirm box is prefilled with the same value, so Apply's match check passes without
            // retyping the stored default.
            tbConfirmPassword.Text = systemSettingsDo.DefaultPassword;
            lastValidPassword = tbDefaultPassword.Text;

            filterIndicatorLabel.Image = Resources.GlassFiltered_16;
            // Loaded from settings and written back in OnClosed only if changed.
            cbEnforcePassword.Checked = systemSettingsDo.EnforceDefaultPassword;
            description.Text = Resource.DialogDescription;
        }

        /// <summary>
        /// Runs on each grid layout initialization. IPAddress columns get IpAddressComparer as sort
        /// comparer, the IP column shows an ascending sort indicator, and the class and state
        /// columns share one image renderer whose filter turns enum values into bitmaps.
        /// </summary>
        private void InitializeColumns()
        {
            foreach (UltraGridColumn column in devicesGrid.DisplayLayout.Bands[0].Columns)
            {
                if (column.DataType == typeof(IPAddress))
                {
                    column.SortComparer = new UltraGridCellComparer<IPAddress>(IpAddressComparer.Instance);
                }
            }

            GetGridColumn(ColumnKeyIpAddress).SortIndicator = SortIndicator.Ascending;

            var selectImageRenderer = new EmbeddableImageRenderer { DataFilter = new ImageDataFilter(), DrawBorderShadow = false };
            GetGridColumn(ColumnKeyDeviceClass).Editor = selectImageRenderer;
            GetGridColumn(ColumnKeyState).Editor = selectImageRenderer;

            SetPasswordEditor();
        }

        /// <summary>
        /// Masking follows the inverse of the show-passwords box; called at layout init and on
        /// every toggle so grid and text boxes stay in step.
        /// </summary>
        private void SetPasswordEditor()
        {
            GridHelper.SetPasswordWithForbiddenChars(devicesGrid, ColumnKeyPassword, !cbShowPasswords.Checked,
                                                                                 DeviceTreeValidationProvider.ForbiddenPasswordCharacters,
                                                                                 DeviceTreeValidationProvider.ForbiddenPasswordCharactersMessage);
            GridHelper.SetPasswordWithForbiddenChars(devicesGrid, ColumnKeyUserPassword, !cbShowPasswords.Checked,
                                                                                 DeviceTreeValidationProvider.ForbiddenPasswordCharacters,
                                                                                 DeviceTreeValidationProvider.ForbiddenPasswordCharactersMessage);
        }

        #region Column Helper Methods

        /// <summary>
        /// editable false gives NoEdit cells (every column here is added that way); an invalid
        /// value reverts rather than staying in the cell.
        /// </summary>
        private void AddGridColumn(string key, string caption, int width, bool editable, bool hidden)
        {
            UltraGridColumn column = devicesGrid.DisplayLayout.Bands[0].Columns.Add(key, caption);
            column.CellActivation = editable ? Activation.AllowEdit : Activation.NoEdit;
            column.InvalidValueBehavior = InvalidValueBehavior.RevertValue;
            column.CellAppearance.ImageHAlign = HAlign.Center;
            column.Width = width;
            column.Hidden = hidden;
        }

        private UltraGridColumn GetGridColumn(string key)
        {
            return GridHelper.GetCol(devicesGrid, key);
        }

        #endregion

        #region Events

        /// <summary>
        /// Marks the form as shown so completion balloons may appear.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            isOpen = true;
        }

        /// <summary>
        /// Adds the count of a device when the device list building process is finished.
        /// </summary>
        public void AddCount(DefaultPasswordDevice device)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} device {1} (via {2}) - state: {3} - changeLivePwd: {4}, changeUserPwd: {5}, changeServicePwd: {6}.",
                                          device.DeviceClass,
                                          device.IpAddress,
                                          device.Protocol,
                                          device.State,
                                          device.ChangeLivePassword,
                                          device.ChangeUserPassword,
                                          device.ChangeServicePassword);
            }

            context.Post(
                _ =>
                    {
                        IncrementCount(true);
                    },
                null);
        }

        /// <summary>
        /// Adds a device when the device list building process is in progress.
        /// </summary>
        public void AddDevice(DefaultPasswordDevice device)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} device {1} (via {2}) - state: {3} - changeLivePwd: {4}, changeUserPwd: {5}, changeServicePwd: {6}.",
                    device.DeviceClass,
                    device.IpAddress,
                    device.Protocol,
                    device.State,
                    device.ChangeLivePassword,
                    device.ChangeUserPassword,
                    device.ChangeServicePassword);
            }

            context.Post(
                _ =>
                    {
                        devicesGrid.BeginUpdate();
                        devicesGrid.SuspendRowSynchronization();
                        devicesDataSource.Add(device);
                        devicesGrid.ResumeRowSynchronization();
                        devicesGrid.EndUpdate();
                        IncrementCount(false);
                    },
                null);
        }

        /// <summary>
        /// Handles a problematic VRM discovered during the device list building process.
        /// </summary>
        private void HandleProblematicVrm(DefaultPasswordDevice vrmPasswordDevice)
        {
            Logger.DebugFormat("vrmPasswordDevice {0}", vrmPasswordDevice.IpAddress);

            context.Post(
                      _ =>
                          {
                              devicesGrid.BeginUpdate();
                              devicesGrid.SuspendRowSynchronization();
                              devicesDataSource.Add(vrmPasswordDevice);
                              devicesGrid.ResumeRowSynchronization();
                              devicesGrid.EndUpdate();
                              IncrementCount(false);
                          },
                      null);
        }

        /// <summary>
        /// Handles a password protected VRM discovered during the device list building process.
        /// </summary>
        private void HandlePasswordProtectedVrm(DefaultPasswordDevice vrmPasswordDevice)
        {
            Logger.DebugFormat("vrmPasswordDevice {0}", vrmPasswordDevice.IpAddress);

            context.Post(
                _ => IncrementCount(true),
                null);
        }

        /// <summary>
        /// Inits the dialog with a scan result.
        /// </summary>
        /// <param name="devices">The devices that were merged based on the MAC address and the IP address.</param>
        /// <param name="vrmDevices">The vrm library devices</param>
        public void InitDialogWithScanResult(List<DefaultPasswordDevice> devices, List<DefaultPasswordDevice> vrmDevices)
        {
            devicesGrid.BeginUpdate();
            devicesGrid.SuspendRowSynchronization();
            foreach (var device in devices)
            {
                devicesDataSource.Add(device);
            }

            foreach (var vrmDevice in vrmDevices)
            {
                devicesDataSource.Add(vrmDevice);
            }

            devicesGrid.ResumeRowSynchronization();
            devicesGrid.EndUpdate();
            devicesCount = devices.Count + vrmDevices.Count;
            pbRefreshState.Value = pbRefreshState.Maximum;
            pbRefreshState.Visible = false;
            lbDeviceCounter.Text = string.Format(Resources.DevicesCountLabel_Normal, devicesCount);

            anyUnprotectedDevice = CheckUprotectedDevices();

            var defaultPasswordIsValid = DeviceTreeValidationProvider.CheckPasswordRules(tbDefaultPassword.Text);
            btnApply.Enabled = anyUnprotectedDevice && defaultPasswordIsValid;
        }

        /// <summary>
        /// Example: with three pingable devices, two AddDevice calls and one AddCount give
        /// devicesCount 2 and bar 3 of 3, so the third call finishes the check. On completion the
        /// checker is stopped, the unprotected state is recomputed, a rule violation shows a
        /// balloon only if the form is open, and Apply's state is set. The label updates on every
        /// call.
        /// </summary>
        private void IncrementCount(bool onlyIncrement)
        {
            if (!onlyIncrement)
            {
                devicesCount++;
            }

            pbRefreshState.PerformStep();

            if (pbRefreshState.Value == pbRefreshState.Maximum)
            {
                CheckPasswordsFinished();

                anyUnprotectedDevice = CheckUprotectedDevices();
                var defaultPasswordIsValid = DeviceTreeValidationProvider.CheckPasswordRules(tbDefaultPassword.Text);
                if (isOpen && !defaultPasswordIsValid)
                {
                    TextBoxHelper.ShowBalloon(tbDefaultPassword, ForbiddenDefaultPasswordCharactersMessage);
                }
                btnApply.Enabled = anyUnprotectedDevice && defaultPasswordIsValid;
            }

            lbDeviceCounter.Text = string.Format(Resources.DevicesCountLabel_Normal, devicesCount);
        }

        /// <summary>
        /// Stops the checker's events, re-enables refresh and hides the bar; called once the bar is
        /// full.
        /// </summary>
        private void CheckPasswordsFinished()
        {
            checkEmptyPasswordsManager.StopEvents();
            refreshStatesButton.SharedProps.Enabled = true;
            pbRefreshState.Visible = false;
        }

        /// <summary>
        /// Ignores NoConnection rows via FindAllDevices, then looks for any Unprotected row; an
        /// empty grid yields false, keeping Apply disabled.
        /// </summary>
        private bool CheckUprotectedDevices()
        {
            int unreachableDeviceCount;
            List<DefaultPasswordDevice> devices = new List<DefaultPasswordDevice>();
            FindAllDevices(devices, out unreachableDeviceCount);

            return devices.Any(dev => dev.State == PasswordStateEnum.Unprotected);
        }

        /// <summary>
        /// Toggles the visibility of passwords in the password boxes.
        /// </summary>
        private void OnShowPasswordsCheckStateChanged(object sender, EventArgs e)
        {
            tbDefaultPassword.UseSystemPasswordChar = !cbShowPasswords.Checked;
            tbConfirmPassword.Enabled = !cbShowPasswords.Checked;
            labelConfirmPassword.Enabled = !cbShowPasswords.Checked;
            tbConfirmPassword.Text = string.Empty;
            SetPasswordEditor();
        }

        private void OnRefreshStatesClick(object sender, ToolClickEventArgs e)
        {
            TriggerRefreshStatesAndRebuildGrid();
        }

        /// <summary>
        /// Reset order matters: Apply and refresh are disabled and counters cleared before the new
        /// check, and StopEvents runs before CheckForEmptyPasswords so the earlier run's events are
        /// stopped before a new run starts.
        /// </summary>
        public void TriggerRefreshStatesAndRebuildGrid()
        {
            btnApply.Enabled = false;
            devicesDataSource.Clear();
            refreshStatesButton.SharedProps.Enabled = false;
            devicesCount = 0;
            pbRefreshState.Value = 0;
            pbRefreshState.Maximum = pingableDevices.Count;
            pbRefreshState.Visible = true;
            checkEmptyPasswordsManager.StopEvents();

            checkEmptyPasswordsManager.CheckForEmptyPasswords(
                pingableDevices,
                AddDevice,
                AddCount,
                HandleProblematicVrm,
                HandlePasswordProtectedVrm);
        }

        /// <summary>
        /// Over 19 characters: an error is shown and the text reverts to lastValidPassword with the
        /// handler detached, so the revert does not re-enter it. Typing a 20th character restores
        /// the 19-character text. Otherwise the text is recorded, checked against the rules
        /// (balloon on failure), and Apply needs unprotected rows, non-empty text and valid rules.
        /// </summary>
        private void OnDefaultPasswordTextChanged(object sender, EventArgs e)
        {
            var newDefaultPassword = tbDefaultPassword.Text;

            if (newDefaultPassword.Length > 19)
            {
                MessageBox.BeginInvokeShowError(string.Format(Resource.PasswordTooLong, 19));
                tbDefaultPassword.TextChanged -= OnDefaultPasswordTextChanged;
                tbDefaultPassword.Text = lastValidPassword;
                tbDefaultPassword.TextChanged += OnDefaultPasswordTextChanged;
                return;
            }

            lastValidPassword = newDefaultPassword;
            var defaultPasswordIsValid = DeviceTreeValidationProvider.CheckPasswordRules(newDefaultPassword);
            if (!defaultPasswordIsValid)
            {
                TextBoxHelper.ShowBalloon(tbDefaultPassword, ForbiddenDefaultPasswordCharactersMessage);
            }

            btnApply.Enabled = anyUnprotectedDevice && !string.IsNullOrEmpty(tbDefaultPassword.Text) && defaultPasswordIsValid;
        }

        /// <summary>
        /// Applies the default password to the devices and shows the apply result.
        /// If the normal passwords are equal the service passwords are changed implicitly
        /// </summary>
        private void OnButtonApplyClick(object sender, EventArgs e)
        {
            if (DeviceTreeValidationProvider.PasswordContainsForbiddenCharacters(tbDefaultPassword.Text))
            {
                MessageBox.ShowInformation(ForbiddenDefaultPasswordCharactersMessage);
                return;
            }

            if (!cbShowPasswords.Checked && !string.Equals(tbDefaultPassword.Text, tbConfirmPassword.Text)) 
            {
                MessageBox.ShowInformation(Resource.PasswordsMustMatchErrorMessage);
                return;
            }

            // Nothing in this class re-enables the box, so the password is fixed after the first
            // apply that passes the guards.
            tbDefaultPassword.Enabled = false;

            int unreachableDeviceCount;
            List<DefaultPasswordDevice> devices = new List<DefaultPasswordDevice>();
            FindAllDevices(devices, out unreachableDeviceCount);

            // No reachable rows: with auto close, DialogResult OK ends the modal dialog; a notice
            // is shown if some rows were unreachable.
            if (devices.Count == 0)
            {
                if (automaticCloseOnApply)
                {
                    DialogResult = DialogResult.OK;
                }

                if (unreachableDeviceCount > 0)
                {
                    MessageBox.ShowInformation(Resource.DevicesNotReachable);
                }

                return;
            }

            // Sized with the number of reachable rows and the number of unreachable rows.
            var feedbackDialog = applyFeedbackDialogFactory.Create(
               Resource.ChangingPasswordsTitleFormat,
               devices.Count,
               unreachableDeviceCount,
               Resource.ApplyResult,
               null);

            // Disconnecting RCP clients is enabled for the change, then all are disconnected and
            // the option is disabled after the feedback dialog closes.
            callSequencerManager.RcpCallFactory.EnableDisconnectOfRcpClients(true);

            // Each per-device result adds one feedback item and updates its row through
            // OnPasswordChange, which posts to the UI thread.
            passwordChanger.ChangePasswords(
                tbDefaultPassword.Text,
                devices.ToArray<IPasswordDevice>(),
                (device, success, serviceChanged, newServicePassword, userChanged, newUserPassword, liveChanged, newLivePassword) =>
                    {
                        feedbackDialog.AddItem(success);
                        OnPasswordChange(device, success, serviceChanged, newServicePassword, userChanged, newUserPassword, liveChanged, newLivePassword);
                    });

            // Keyed by IP so async VRM results can be matched back to their rows; ToDictionary
            // throws ArgumentException if two VRM rows share an IP address.
            Dictionary<string, DefaultPasswordDevice> vrmDevices = devices
                .Where(device => device.DeviceClass == PasswordDeviceClassEnum.Vrm)
                .ToList()
                .ToDictionary(device => device.IpAddress);

            foreach (var vrmDevice in vrmDevices.Values)
            {
                vrmPasswordUpdater.WritePasswordAsynchronously(vrmDevice.Tag, string.Empty, tbDefaultPassword.Text,
                    result =>
                    {
                        DefaultPasswordDevice foundVrmDevice;
                        // Results whose IP is not in the dictionary are ignored and add no
                        // feedback item.
                        if (vrmDevices.TryGetValue(result.IpAddress, out foundVrmDevice))
                        {
                            feedbackDialog.AddItem(result.Success);

                            //Update UI
                            context.Post(
                                _ =>
                                {
                                    // Success marks the row protected and stores the new password;
                                    // failure keeps the old password and marks the row failed.
                                    foundVrmDevice.State = result.Success ? PasswordStateEnum.PasswordProtected : PasswordStateEnum.PasswordSettingFailed;
                                    foundVrmDevice.Password = result.Success ? result.NewPassword : foundVrmDevice.Password;
                                },
                            null);
                        }
                    },
                    true);
            }

            // Blocks until the feedback dialog is closed; the RCP disconnect below runs only after
            // that.
            feedbackDialog.ShowDialog();

            callSequencerManager.RcpCallFactory.DisconnectAllRcpClients();
            callSequencerManager.RcpCallFactory.EnableDisconnectOfRcpClients(false);

            // Auto close happens only when the feedback dialog ended with OK and reported zero
            // failures.
            if (feedbackDialog.DialogResult == DialogResult.OK && feedbackDialog.Failed == 0 && automaticCloseOnApply)
            {
                DialogResult = DialogResult.OK;
                Close();
            }

            // Without auto close the dialog stays open, so Apply is re-evaluated from the current
            // row states.
            if (!automaticCloseOnApply)
            {
                anyUnprotectedDevice = CheckUprotectedDevices();
                btnApply.Enabled = anyUnprotectedDevice && !string.IsNullOrEmpty(tbDefaultPassword.Text);
            }
        }

        /// <summary>
        /// Splits rows into reachable and unreachable. Example: five rows, two of them
        /// NoConnection, give a three-item list and unreachableDevices 2. The list is appended to,
        /// not cleared.
        /// </summary>
        private void FindAllDevices(List<DefaultPasswordDevice> deviceList, out int unreachableDevices)
        {
            unreachableDevices = 0;
            
            foreach (var item in devicesDataSource.List)
            {
                var defaultPasswordDevice = (DefaultPasswordDevice)item;
                if (defaultPasswordDevice.State == PasswordStateEnum.NoConnection)
                {
                    unreachableDevices++;
                }
                else
                {
                    deviceList.Add(defaultPasswordDevice);
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Posted to the UI thread. Only passwords reported as changed overwrite the row, and the
        /// state comes from the overall success flag; non-DefaultPasswordDevice results are
        /// ignored.
        /// </summary>
        private void OnPasswordChange(IPasswordDevice passwordDevice, bool success, bool serviceChanged, string newServicePassword, bool userChanged, string newUserPassword, bool liveChanged, string newLivePassword)
        {
            // Update UI
            context.Post(
                _ =>
                {
                    DefaultPasswordDevice device = passwordDevice as DefaultPasswordDevice;
                    if (device != null)
                    {
                        if (serviceChanged)
                        {
                            device.Password = newServicePassword;
                        }

                        if (userChanged)
                        {
                            device.UserPassword = newUserPassword;
                        }

                        if (liveChanged)
                        {
                            device.LivePassword = newLivePassword;
                        }

                        device.State = success ?
                            PasswordStateEnum.PasswordProtected :
                            PasswordStateEnum.PasswordSettingFailed;
                    }
                },
                null);
        }

        /// <summary>
        /// With no reachable rows the result is OK; otherwise it stays Cancel, the button's
        /// designer-set DialogResult.
        /// </summary>
        private void OnButtonCloseClick(object sender, EventArgs e)
        {
            List<DefaultPasswordDevice> devices = new List<DefaultPasswordDevice>();

            FindAllDevices(devices, out _);

            if (devices.Count == 0)
            {
                DialogResult = DialogResult.OK;
            }

            Close();
        }

        #region Overrides

        /// <summary>
        /// Raises the <see cref="M:System.Windows.Forms.Form.OnClosed"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            if ((systemSettingsDo.DefaultPassword ?? string.Empty) != (tbDefaultPassword.Text ?? string.Empty))
            {
                systemSettingsDo.DefaultPassword = tbDefaultPassword.Text;
            }

            if (systemSettingsDo.EnforceDefaultPassword != cbEnforcePassword.Checked)
            {
                systemSettingsDo.EnforceDefaultPassword = cbEnforcePassword.Checked;
            }

            this.isOpen = false;
            base.OnClosed(e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        
        #endregion

        #region Designer Code

        /// <summary>
        /// Designer layout. Two ButtonTools share the key RefreshStatesTool: the first is placed on
        /// the toolbar, the second is registered in the manager's Tools with the image and shared
        /// properties, and the constructor looks it up by that key.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            UltraToolbar toolbar = new UltraToolbar("toolbar");
            ButtonTool buttonTool = new ButtonTool("RefreshStatesTool");
            ButtonTool buttonTool2 = new ButtonTool("RefreshStatesTool");
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DefaultPasswordDialog));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            toolbarManager = new UltraToolbarsManager(components);
            DefaultPasswordDialog_Fill_Panel = new Panel();
            ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
            tbConfirmPassword = new TextBox();
            labelConfirmPassword = new Label();
            cbEnforcePassword = new CheckBox();
            cbShowPasswords = new CheckBox();
            tbDefaultPassword = new TextBox();
            label1 = new Label();
            ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            description = new Label();
            panel1 = new Panel();
            pbRefreshState = new UltraProgressBar();
            filterIndicatorLabel = new Label();
            lbDeviceCounter = new Label();
            btnApply = new Button();
            btnClose = new Button();
            devicesGrid = new UltraGrid();
            _DefaultPasswordDialog_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            _DefaultPasswordDialog_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            _DefaultPasswordDialog_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            ((ISupportInitialize)toolbarManager).BeginInit();
            DefaultPasswordDialog_Fill_Panel.SuspendLayout();
            ((ISupportInitialize)ultraGroupBox2).BeginInit();
            ultraGroupBox2.SuspendLayout();
            ((ISupportInitialize)ultraGroupBox1).BeginInit();
            ultraGroupBox1.SuspendLayout();
            panel1.SuspendLayout();
            ((ISupportInitialize)devicesGrid).BeginInit();
            SuspendLayout();
            // 
            // toolbarManager
            // 
            toolbarManager.DesignerFlags = 1;
            toolbarManager.DockWithinContainer = this;
            toolbarManager.DockWithinContainerBaseType = typeof(Form);
            toolbarManager.LockToolbars = true;
            toolbarManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            toolbarManager.ShowFullMenusDelay = 500;
            toolbarManager.Style = ToolbarStyle.Office2003;
            toolbar.DockedColumn = 0;
            toolbar.DockedRow = 0;
            toolbar.NonInheritedTools.AddRange(new ToolBase[] { buttonTool });
            resources.ApplyResources(toolbar, "ultraToolbar1");
            toolbarManager.Toolbars.AddRange(new UltraToolbar[] { toolbar });
            toolbarManager.ToolbarSettings.AllowCustomize = DefaultableBoolean.False;
            toolbarManager.ToolbarSettings.AllowHiding = DefaultableBoolean.False;
            toolbarManager.ToolbarSettings.FillEntireRow = DefaultableBoolean.True;
            appearance.Image = Properties.Resources.RefreshState_24;
            buttonTool2.SharedPropsInternal.AppearancesSmall.Appearance = appearance;
            resources.ApplyResources(buttonTool2.SharedPropsInternal, "buttonTool2.SharedPropsInternal");
            buttonTool2.SharedPropsInternal.DisplayStyle = ToolDisplayStyle.ImageOnlyOnLargeToolbars;
            buttonTool2.ForceApplyResources = "SharedPropsInternal";
            toolbarManager.Tools.AddRange(new ToolBase[] { buttonTool2 });
            toolbarManager.UseLargeImagesOnToolbar = true;
            // 
            // DefaultPasswordDialog_Fill_Panel
            // 
            DefaultPasswordDialog_Fill_Panel.Controls.Add(ultraGroupBox2);
            DefaultPasswordDialog_Fill_Panel.Controls.Add(ultraGroupBox1);
            DefaultPasswordDialog_Fill_Panel.Controls.Add(panel1);
            DefaultPasswordDialog_Fill_Panel.Controls.Add(devicesGrid);
            DefaultPasswordDialog_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(DefaultPasswordDialog_Fill_Panel, "DefaultPasswordDialog_Fill_Panel");
            DefaultPasswordDialog_Fill_Panel.Name = "DefaultPasswordDialog_Fill_Panel";
            // 
            // ultraGroupBox2
            // 
            resources.ApplyResources(ultraGroupBox2, "ultraGroupBox2");
            ultraGroupBox2.Controls.Add(tbConfirmPassword);
            ultraGroupBox2.Controls.Add(labelConfirmPassword);
            ultraGroupBox2.Controls.Add(cbEnforcePassword);
            ultraGroupBox2.Controls.Add(cbShowPasswords);
            ultraGroupBox2.Controls.Add(tbDefaultPassword);
            ultraGroupBox2.Controls.Add(label1);
            ultraGroupBox2.Name = "ultraGroupBox2";
            // 
            // tbConfirmPassword
            // 
            resources.ApplyResources(tbConfirmPassword, "tbConfirmPassword");
            tbConfirmPassword.Name = "tbConfirmPassword";
            tbConfirmPassword.UseSystemPasswordChar = true;
            // 
            // labelConfirmPassword
            // 
            resources.ApplyResources(labelConfirmPassword, "labelConfirmPassword");
            labelConfirmPassword.Name = "labelConfirmPassword";
            // 
            // cbEnforcePassword
            // 
            resources.ApplyResources(cbEnforcePassword, "cbEnforcePassword");
            cbEnforcePassword.Name = "cbEnforcePassword";
            cbEnforcePassword.UseVisualStyleBackColor = true;
            // 
            // cbShowPasswords
            // 
            resources.ApplyResources(cbShowPasswords, "cbShowPasswords");
            cbShowPasswords.Name = "cbShowPasswords";
            cbShowPasswords.UseVisualStyleBackColor = true;
            cbShowPasswords.CheckStateChanged += OnShowPasswordsCheckStateChanged;
            // 
            // tbDefaultPassword
            // 
            resources.ApplyResources(tbDefaultPassword, "tbDefaultPassword");
            tbDefaultPassword.Name = "tbDefaultPassword";
            tbDefaultPassword.UseSystemPasswordChar = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // ultraGroupBox1
            // 
            resources.ApplyResources(ultraGroupBox1, "ultraGroupBox1");
            ultraGroupBox1.Controls.Add(description);
            ultraGroupBox1.Name = "ultraGroupBox1";
            // 
            // description
            // 
            resources.ApplyResources(description, "description");
            description.Name = "description";
            // 
            // panel1
            // 
            panel1.Controls.Add(pbRefreshState);
            panel1.Controls.Add(filterIndicatorLabel);
            panel1.Controls.Add(lbDeviceCounter);
            panel1.Controls.Add(btnApply);
            panel1.Controls.Add(btnClose);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // pbRefreshState
            // 
            resources.ApplyResources(pbRefreshState, "pbRefreshState");
            pbRefreshState.Name = "pbRefreshState";
            pbRefreshState.Step = 1;
            // 
            // filterIndicatorLabel
            // 
            resources.ApplyResources(filterIndicatorLabel, "filterIndicatorLabel");
            filterIndicatorLabel.Name = "filterIndicatorLabel";
            // 
            // lbDeviceCounter
            // 
            resources.ApplyResources(lbDeviceCounter, "lbDeviceCounter");
            lbDeviceCounter.Name = "lbDeviceCounter";
            // 
            // btnApply
            // 
            resources.ApplyResources(btnApply, "btnApply");
            btnApply.Name = "btnApply";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += OnButtonApplyClick;
            // 
            // btnClose
            // 
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += OnButtonCloseClick;
            // 
            // devicesGrid
            // 
            resources.ApplyResources(devicesGrid, "devicesGrid");
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            devicesGrid.DisplayLayout.Appearance = appearance1;
            devicesGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            devicesGrid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = GradientStyle.Horizontal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            devicesGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            devicesGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            devicesGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = GradientStyle.Vertical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            devicesGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            devicesGrid.DisplayLayout.MaxColScrollRegions = 1;
            devicesGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            devicesGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance8.BackColor = System.Drawing.SystemColors.Highlight;
            appearance8.ForeColor = System.Drawing.SystemColors.HighlightText;
            devicesGrid.DisplayLayout.Override.ActiveRowAppearance = appearance8;
            devicesGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            devicesGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            devicesGrid.DisplayLayout.Override.CardAreaAppearance = appearance9;
            appearance10.BorderColor = System.Drawing.Color.Silver;
            appearance10.TextTrimming = TextTrimming.EllipsisCharacter;
            devicesGrid.DisplayLayout.Override.CellAppearance = appearance10;
            devicesGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            devicesGrid.DisplayLayout.Override.CellPadding = 0;
            appearance11.BackColor = System.Drawing.SystemColors.Control;
            appearance11.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance11.BackGradientAlignment = GradientAlignment.Element;
            appearance11.BackGradientStyle = GradientStyle.Vertical;
            appearance11.BorderColor = System.Drawing.SystemColors.Window;
            devicesGrid.DisplayLayout.Override.GroupByRowAppearance = appearance11;
            resources.ApplyResources(appearance12, "appearance10");
            devicesGrid.DisplayLayout.Override.HeaderAppearance = appearance12;
            devicesGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            devicesGrid.DisplayLayout.Override.HeaderStyle = HeaderStyle.WindowsVista;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.Color.Silver;
            devicesGrid.DisplayLayout.Override.RowAppearance = appearance13;
            devicesGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            appearance14.BackColor = System.Drawing.SystemColors.ControlLight;
            devicesGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance14;
            devicesGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            devicesGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            devicesGrid.Name = "devicesGrid";
            // 
            // _DefaultPasswordDialog_Toolbars_Dock_Area_Left
            // 
            _DefaultPasswordDialog_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            _DefaultPasswordDialog_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(_DefaultPasswordDialog_Toolbars_Dock_Area_Left, "_DefaultPasswordDialog_Toolbars_Dock_Area_Left");
            _DefaultPasswordDialog_Toolbars_Dock_Area_Left.Name = "_DefaultPasswordDialog_Toolbars_Dock_Area_Left";
            _DefaultPasswordDialog_Toolbars_Dock_Area_Left.ToolbarsManager = toolbarManager;
            // 
            // _DefaultPasswordDialog_Toolbars_Dock_Area_Right
            // 
            _DefaultPasswordDialog_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            _DefaultPasswordDialog_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(_DefaultPasswordDialog_Toolbars_Dock_Area_Right, "_DefaultPasswordDialog_Toolbars_Dock_Area_Right");
            _DefaultPasswordDialog_Toolbars_Dock_Area_Right.Name = "_DefaultPasswordDialog_Toolbars_Dock_Area_Right";
            _DefaultPasswordDialog_Toolbars_Dock_Area_Right.ToolbarsManager = toolbarManager;
            // 
            // _DefaultPasswordDialog_Toolbars_Dock_Area_Top
            // 
            _DefaultPasswordDialog_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            _DefaultPasswordDialog_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(_DefaultPasswordDialog_Toolbars_Dock_Area_Top, "_DefaultPasswordDialog_Toolbars_Dock_Area_Top");
            _DefaultPasswordDialog_Toolbars_Dock_Area_Top.Name = "_DefaultPasswordDialog_Toolbars_Dock_Area_Top";
            _DefaultPasswordDialog_Toolbars_Dock_Area_Top.ToolbarsManager = toolbarManager;
            // 
            // _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom
            // 
            _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(229, 229, 215);
            _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(_DefaultPasswordDialog_Toolbars_Dock_Area_Bottom, "_DefaultPasswordDialog_Toolbars_Dock_Area_Bottom");
            _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom.Name = "_DefaultPasswordDialog_Toolbars_Dock_Area_Bottom";
            _DefaultPasswordDialog_Toolbars_Dock_Area_Bottom.ToolbarsManager = toolbarManager;
            // 
            // DefaultPasswordDialog
            // 
            AcceptButton = btnApply;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            Controls.Add(DefaultPasswordDialog_Fill_Panel);
            Controls.Add(_DefaultPasswordDialog_Toolbars_Dock_Area_Left);
            Controls.Add(_DefaultPasswordDialog_Toolbars_Dock_Area_Right);
            Controls.Add(_DefaultPasswordDialog_Toolbars_Dock_Area_Bottom);
            Controls.Add(_DefaultPasswordDialog_Toolbars_Dock_Area_Top);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DefaultPasswordDialog";
            ShowIcon = false;
            Load += OnLoad;
            ((ISupportInitialize)toolbarManager).EndInit();
            DefaultPasswordDialog_Fill_Panel.ResumeLayout(false);
            ((ISupportInitialize)ultraGroupBox2).EndInit();
            ultraGroupBox2.ResumeLayout(false);
            ultraGroupBox2.PerformLayout();
            ((ISupportInitialize)ultraGroupBox1).EndInit();
            ultraGroupBox1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((ISupportInitialize)devicesGrid).EndInit();
            ResumeLayout(false);
        } 
        #endregion

        /// <summary>
        /// Maps both device class and password state values to bitmaps through one object-keyed
        /// dictionary, since the same renderer serves both columns.
        /// </summary>
        private sealed class ImageDataFilter : IEditorDataFilter
        {
            private readonly Dictionary<object, Bitmap> images = new Dictionary<object, Bitmap>
            {
                { PasswordDeviceClassEnum.Encoder, Resource.EncoderAssigned_24 },
                { PasswordDeviceClassEnum.Decoder, Resource.Decoder_24 },
                { PasswordDeviceClassEnum.Vrm, Resource.VRM_24 },
                { PasswordDeviceClassEnum.StreamingGateway, Resource.StreamingGateway_24 },
                { PasswordStateEnum.Connecting, Resource.Sandglass_24 },
                { PasswordStateEnum.PasswordProtected, Resource.PasswordProtected_24 },
                { PasswordStateEnum.Unprotected, Resource.Unprotected_24 },
                { PasswordStateEnum.NoConnection, Resource.StateRedcross },
                { PasswordStateEnum.PasswordSettingFailed, Resource.SetPasswordFailed_24 }
            };

            /// <summary>
            /// Handles only editor-to-display conversion of non-null values; an unmapped value
            /// gives no image, and other directions return null without marking the conversion
            /// handled.
            /// </summary>
            public object Convert(EditorDataFilterConvertArgs args)
            {
                if (args.Direction == ConversionDirection.EditorToDisplay && args.Value != null)
                {
                    args.Handled = true;
                    return images.TryGetValue(args.Value, out Bitmap result) ? result : null;
                }

                return null;
            }
        }
    }
}
