/*
 * A wizard page view model that lists the devices whose passwords still need the user's attention.
 * It also keeps the default-password settings. Update(IMainModel) prepares a reload: it clears the
 * displayed list, stops the connector's idle authentication and queues
 * FillModelWithConfigurationDevicesTask on the thread pool. Update() wraps every device, the VRM
 * device when its flag is false, and every configuration device in an
 * AuthenticatedDeviceViewModel, and lets DevicesConnector try to connect to them. It then either
 * queues each one for display or removes it from MainModel. Displayed entries get callbacks that
 * reconnect when a password changes and revalidate when authentication changes, and the Validated
 * event reports IsValid to the wizard.
 */
namespace Ixdalin.Vms.ConfigWizard.Pages.DevicePasswords
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Threading;
    using Ixdalin.Cctv.VideoApi.Utility.Runner;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
    using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
    using Ixdalin.Vms.ConfigWizard.UiStrings;
    using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
    using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
    using AuthenticationState = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.AuthenticationState;
    using System.Runtime.CompilerServices;
    using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
    using Ixdalin.Vms.Config.DeviceStatePinger;
    using System.Collections;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using Ixdalin.Vms.Config.DeviceFactory;
    using Ixdalin.Vms.Config.VcsConfigHelper;
    using IDevice = Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData.IDevice;

    /// <summary>
    /// Keeps three collections. Devices and ConfigurationDevices are rebuilt on every Update(), and
    /// DevicesToDisplay holds the subset the page shows. Additions to DevicesToDisplay go through
    /// the UI dispatcher and take its SyncRoot lock.
    /// </summary>
    public class DevicePasswordsViewModel : IUpdateModel, INotifyPropertyChanged, IValidator, IDisposable, IPopUpDialogProvider
    {
        private const string PasswordPropertyName = "Password";
        private const string AuthenticatedPropertyName = "Authenticated";
        /// <summary>
        /// Shared logger that records the outcome for each device when initial passwords are set.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(
            typeof(DevicePasswordsViewModel));

        /// <summary>
        /// Creates empty collections so the properties can be read before any update.
        /// SetInitialPasswordsCommand ignores its command parameter.
        /// </summary>
        public DevicePasswordsViewModel()
        {
            this.Devices = new List<AuthenticatedDeviceViewModel>();
            this.ConfigurationDevices = new List<AuthenticatedDeviceViewModel>();
            this.DevicesToDisplay = new ObservableCollection<AuthenticatedDeviceViewModel>();
            this.PastePasswordCommand = new DelegateCommand(OnPastePasswordCommand);
            this.CopyPasswordCommand = new DelegateCommand(this.OnCopyPasswordCommand);
            this.SetInitialPasswordsCommand = new DelegateCommand(
                (_) =>
                {
                    this.OnSetInitialPasswords();
                });
        }

        /// <summary>
        /// This event is fired when property value is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, args) => { };

        /// <summary>
        /// Rebuilt by Update() from MainModel.Devices, plus the VRM device when
        /// MainModel.VrmDevice.Value is false.
        /// </summary>
        public List<AuthenticatedDeviceViewModel> Devices { get; private set; }

        /// <summary>
        /// Rebuilt by Update() from the MainModel.ConfigurationDevices pairs. Each entry keeps the
        /// pair's key in ConfigurationDevice so that entry can later be removed from MainModel or
        /// compared with its NetworkCredential.
        /// </summary>
        public List<AuthenticatedDeviceViewModel> ConfigurationDevices { get; private set; }

        /// <summary>
        /// Writes and IsValid take this collection's SyncRoot lock, but the LINQ-based properties
        /// read it without the lock.
        /// </summary>
        public ObservableCollection<AuthenticatedDeviceViewModel> DevicesToDisplay { get; private set; }

        /// <summary>
        /// Gets or sets the device state pinger.
        /// </summary>
        /// <value>The device state pinger.</value>
        public ICallbackDeviceStatePinger DeviceStatePinger { get; set; }

        /// <summary>
        /// Gets or sets the IDisablePasswordEnforcement instance.
        /// </summary>
        /// <value>Instance of the IDisablePasswordEnforcement.</value>
        public IDisablePasswordEnforcement DisablePasswordEnforcement { get; set; }

        /// <summary>
        /// Gets or sets the VRM Initializer
        /// </summary>
        /// <value>Instance of the IVrmInitializer.</value>
        public IVrmInitializer VrmInitializer { get; set; }

        /// <summary>
        /// Gets the paste password command.
        /// </summary>
        /// <value>The paste password command.</value>
        public DelegateCommand PastePasswordCommand { get; private set; }

        /// <summary>
        /// Gets the copy password command.
        /// </summary>
        /// <value>The copy password command.</value>
        public DelegateCommand CopyPasswordCommand { get; private set; }

        /// <summary>
        /// Bound to OnSetInitialPasswords, which only acts when DisablePasswordEnforcement is set
        /// and some displayed device is in InitPasswordMode.
        /// </summary>
        public DelegateCommand SetInitialPasswordsCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether password is masked.
        /// </summary>
        public bool IsPasswordsShown
        {
            // Read by OnCopyPasswordCommand, which copies nothing to the clipboard while this is
            // false.
            get { return this.isPasswordsShown; }

            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.IsPasswordsShown,
                    (c) => this.isPasswordsShown = c);
            }
        }

        /// <summary>
        /// Gets if passwordlist contains passwords with forbidden characters
        /// </summary>
        public bool HasForbiddenPasswordCharacters
        {
            get
            {
                // Evaluated on each read. OnValidated raises a change for it, so bindings refresh
                // after every validation.
                return DevicesToDisplay.Any(x => x.HasForbiddenPasswordCharacters);
            }
        }

        /// <summary>
        /// Is false when no displayed device is in InitPasswordMode. For example, with two such
        /// devices where one has an empty password, All fails and the result is false.
        /// </summary>
        public bool IsReadyToSetInitPassword
        {
            get
            {
                // All devices should have a password set and should not have forbidden characters in the password
                if (this.DevicesInInitPasswordMode.Any())
                {
                    return this.DevicesInInitPasswordMode.All(x => !string.IsNullOrEmpty(x.Password) && !x.HasForbiddenPasswordCharacters);
                }

                return false;
            }
        }

        /// <summary>
        /// Filtered lazily on each enumeration, so it reflects the current Authenticated values of
        /// the displayed entries.
        /// </summary>
        private IEnumerable<AuthenticatedDeviceViewModel> DevicesInInitPasswordMode
        {
            get
            {
                return this.DevicesToDisplay.Where(x => x.Authenticated == AuthenticationState.InitPasswordMode);
            }
        }

        /// <summary>
        /// When set, Update(IMainModel) runs it on a thread-pool thread rather than on the caller's
        /// thread.
        /// </summary>
        public ExecutableTask FillModelWithConfigurationDevicesTask { get; set; }

        /// <summary>
        /// Set by ShowDialog, and cleared by HideDialog, which Update() calls at its end.
        /// </summary>
        public object PopUpDialog
        {
            get
            {
                return this.popUpDialog;
            }

            set
            {
                PropertyChanged.SetPropertyValue(
                    value,
                    () => this.PopUpDialog,
                    (p) => this.popUpDialog = p);
            }
        }

        /// <summary>
        /// Set by Update() in a dispatcher callback queued after that update's additions, so the
        /// count already includes them.
        /// </summary>
        public bool IsDevicesToDisplayListEmpty
        {
            get { return this.isDevicesToDisplayListEmpty; }

            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.IsDevicesToDisplayListEmpty,
                    (p) => this.isDevicesToDisplayListEmpty = p);
            }
        }

        /// <summary>
        /// Set to a failure text by OnSetInitialPasswords when any device fails, and reset to empty
        /// by Update(IMainModel).
        /// </summary>
        public string GenericErrorMessage
        {
            get { return this.genericErrorMessage; }

            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.GenericErrorMessage,
                    (p) => this.genericErrorMessage = p);
            }
        }

        /// <summary>
        /// Gets the device connector.
        /// </summary>
        /// <value>Instance of DevicesConnector.</value>
        private DevicePasswordsViewModelConnector DevicesConnector
        {
            // Creates the connector on first access and reuses it until disposal. Dispose only
            // touches the connector if this getter ever created it.
            get
            {
                if (this.devicesConnector != null)
                {
                    return this.devicesConnector;
                }

                this.devicesConnector = new DevicePasswordsViewModelConnector(this);

                return this.devicesConnector;
            }
        }

        /// <summary>
        /// Assigned only by the first Update(IMainModel) call. Later calls with another model keep
        /// the first one, and Update() dereferences it without a null check.
        /// </summary>
        public IMainModel MainModel { get; private set; }

        /// <summary>
        /// Starts with an empty handler so OnValidated can raise it with no subscribers.
        /// </summary>
        public event EventHandler<DoneEventArgs> Validated = (sender, args) => { };

        /// <summary>
        /// True only when every displayed device is Authenticated, so a device in InitPasswordMode
        /// or AuthenticationRequired makes the page invalid. An empty list gives true, because All
        /// over no items is true.
        /// </summary>
        public bool IsValid
        {
            get
            {
                lock (((ICollection)this.DevicesToDisplay).SyncRoot)
                {
                    return this.DevicesToDisplay.All(device => device.Authenticated == AuthenticationState.Authenticated);
                }
            }
        }

        /// <summary>
        /// Rebuilds the device lists from MainModel and sorts each entry into displayed, silently
        /// accepted or removed from MainModel. It needs MainModel to have been set by
        /// Update(IMainModel).
        /// </summary>
        public void Update()
        {
            this.Devices.Clear();
            foreach (var device in this.MainModel.Devices)
            {
                var viewModel = new AuthenticatedDeviceViewModel
                {
                    DeviceModel = device,
                    Authenticated = device.Device.Authenticated,
                    Password = device.Device.Password
                };

                this.Devices.Add(viewModel);
            }

            // VrmDevice is a pair. Only when its Value is false is its key device wrapped in a new
            // DeviceModel and checked with the others.
            if (this.MainModel.VrmDevice.Value == false)
            {
                var device = this.MainModel.VrmDevice.Key;
                var deviceModel = new DeviceModel(device);
                var viewModel = new AuthenticatedDeviceViewModel
                {
                    Authenticated = deviceModel.Device.Authenticated,
                    Password = deviceModel.Device.Password,
                    DeviceModel = deviceModel
                };
                this.Devices.Add(viewModel);
            }
            // The connection attempts run before the loop below reads each entry's Authenticated
            // state.
            this.DevicesConnector.ConnectToDevicesFewTimes(this.Devices);
            foreach (var device in this.Devices)
            {
                // An Authenticated device with no password is neither displayed nor removed.
                if ((device.Authenticated == AuthenticationState.Authenticated) && (string.IsNullOrEmpty(device.Password)))
                { continue; }

                // && binds tighter than ||. The test therefore means AuthenticationRequired, or
                // Authenticated with a non-empty password.
                if (device.Authenticated == AuthenticationState.AuthenticationRequired || (device.Authenticated == AuthenticationState.Authenticated) && !string.IsNullOrEmpty(device.Password))
                {
                    this.AddDeviceToDisplay(device);
                }
                else if (device.Authenticated == AuthenticationState.InitPasswordMode)
                {
                    this.AddDeviceToDisplay(device);
                }
                else
                {
                    // Any other state, such as EmptyPassword, drops the device from
                    // MainModel.Devices instead of showing it.
                    this.MainModel.Devices.Remove(device.DeviceModel);
                }
            }

            this.ConfigurationDevices.Clear();
            foreach (var configurationDevice in this.MainModel.ConfigurationDevices)
            {
                var viewModel = new AuthenticatedDeviceViewModel
                {
                    Authenticated = configurationDevice.Value.Device.Authenticated,
                    Password = configurationDevice.Value.Device.Password,
                    DeviceModel = configurationDevice.Value,
                    ConfigurationDevice = configurationDevice.Key
                };

                this.ConfigurationDevices.Add(viewModel);
            }

            // Configuration devices get the same connection attempts before they are classified.
            this.DevicesConnector.ConnectToDevicesFewTimes(this.ConfigurationDevices);

            foreach (var device in this.ConfigurationDevices)
            {
                if (device.Authenticated == AuthenticationState.Authenticated)
                {
                    // An Authenticated device whose password is empty or equal to its credential
                    // password takes the credential password and is not displayed.
                    if (string.IsNullOrEmpty(device.Password) ||
                        device.Password == device.ConfigurationDevice.NetworkCredential.Password)
                    {
                        device.Password = device.ConfigurationDevice.NetworkCredential.Password;
                        continue;
                    }
                }

                // EmptyPassword is displayed here, unlike for plain devices. An Authenticated
                // device reaches this test only when its password is non-empty and differs from
                // the credential, so it is displayed.
                if (device.Authenticated == AuthenticationState.AuthenticationRequired ||
                    device.Authenticated == AuthenticationState.EmptyPassword ||
                    (device.Authenticated == AuthenticationState.Authenticated && device.Password != device.ConfigurationDevice.NetworkCredential.Password))
                {
                    this.AddDeviceToDisplay(device);
                }
                else if (device.Authenticated == AuthenticationState.InitPasswordMode)
                {
                    this.AddDeviceToDisplay(device);
                }
                else
                {
                    if (device.Authenticated != AuthenticationState.Authenticated)
                    {
                        // Removal uses the pair's key, ConfigurationDevice, not the wrapped
                        // DeviceModel.
                        this.MainModel.ConfigurationDevices.Remove(device.ConfigurationDevice);
                    }
                }
            }

            // BeginInvoke at Normal priority runs after the additions that AddDeviceToDisplay
            // queued earlier at the same priority. Validation and the empty flag therefore see the
            // full list.
            var dispatcher = Application.Current.Dispatcher;
            dispatcher.BeginInvoke(
                           DispatcherPriority.Normal,
                           new Action(() =>
                           {
                               this.OnValidated(this.IsValid);

                               lock (((ICollection)this.DevicesToDisplay).SyncRoot)
                               {
                                   this.IsDevicesToDisplayListEmpty = this.DevicesToDisplay.Count == 0;
                               }
                           }));

            // Any pop-up that is open is closed once the rebuild has been queued.
            this.HideDialog();
        }

        /// <summary>
        /// Wires the entry's callbacks on the calling thread but adds it to DevicesToDisplay later
        /// on the UI dispatcher, so bound views only see the collection change on that thread.
        /// </summary>
        private void AddDeviceToDisplay(AuthenticatedDeviceViewModel viewModel)
        {
            // Each password edit starts an asynchronous connection attempt for that single device
            // through the shared connector.
            viewModel.OnPasswordChanged = (vm) => this.DevicesConnector.ConnectToDeviceAsyncImpl(vm);
            viewModel.OnAuthenticationChanged = (vm) =>
            {
                // Revalidates only once every displayed device is Authenticated or
                // InitPasswordMode. For example, with one of each, OnValidated(false) is raised
                // because IsValid rejects InitPasswordMode, yet IsReadyToSetInitPassword is
                // refreshed.
                if (this.DevicesToDisplay.All(device => (device.Authenticated == AuthenticationState.Authenticated || device.Authenticated == AuthenticationState.InitPasswordMode)))
                {
                    this.OnValidated(this.IsValid);
                }
            };

            var dispatcher = Application.Current.Dispatcher;

            dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    lock (((ICollection)this.DevicesToDisplay).SyncRoot)
                    {
                        this.DevicesToDisplay.Add(viewModel);
                    }
                }));
        }

        /// <summary>
        /// Called if paste passwords command was triggered.
        /// </summary>
        /// <param name="param">Command parameter.</param>
        private static void OnPastePasswordCommand(object param)
        {
            // Expects the selected items as an IList and ignores any other parameter. Cast throws
            // on enumeration if an item is not an AuthenticatedDeviceViewModel.
            var deviceList = param as IList;
            if (deviceList == null)
            {
                return;
            }

            var selectedDevices = deviceList.Cast<AuthenticatedDeviceViewModel>();
            // The clipboard is read once, and the same text goes to every selected device that is
            // not yet Authenticated.
            var password = Clipboard.GetText();

            foreach (var device in selectedDevices)
            {
                if (device.Authenticated != AuthenticationState.Authenticated)
                {
                    device.Password = password;
                }
            }
        }

        /// <summary>
        /// Called if copy passwords command was triggered.
        /// </summary>
        /// <param name="param">Command parameter.</param>
        private void OnCopyPasswordCommand(object param)
        {
            // Copies only while passwords are visible and exactly one device is selected. Two
            // selected items copy nothing.
            if (this.IsPasswordsShown)
            {
                var deviceList = param as IList;
                if ((deviceList != null) && (deviceList.Count == 1))
                {
                    Clipboard.SetText(((AuthenticatedDeviceViewModel)deviceList[0]).Password);
                }
            }
        }

        /// <summary>
        /// Raises the changes for the two derived properties first, so listeners to Validated can
        /// read fresh values through the bindings.
        /// </summary>
        public void OnValidated(bool isValid)
        {
            this.NotifyPropertyChanged(nameof(this.IsReadyToSetInitPassword));
            this.NotifyPropertyChanged(nameof(this.HasForbiddenPasswordCharacters));
            this.Validated(this, new DoneEventArgs(isValid));
        }

        /// <summary>
        /// Raises a change notification for the given property name on this instance.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sends the typed passwords of every displayed InitPasswordMode device in one batch and
        /// marks the successful ones Authenticated.
        /// </summary>
        private void OnSetInitialPasswords()
        {
            var disablePasswordEnforcement = this.DisablePasswordEnforcement;
            if (disablePasswordEnforcement is null)
            {
                return;
            }

            // Takes a snapshot so later Authenticated changes do not alter the set being
            // processed.
            var devices = this.DevicesInInitPasswordMode.ToList();

            if (!devices.Any())
            {
                return;
            }

            var isSuccess = true;
            // Builds one ConnectionArg per device from the fixed "rcpp" protocol, its IP address
            // and its typed password.
            var deviceConnectionArgs = devices.Select(device => new ConnectionArg(this.ProtocolRcpp, device.IpAddress, device.Password)).ToArray();

            var updatedDevices = new List<AuthenticatedDeviceViewModel>();

            // Runs the asynchronous call on the thread pool and blocks this thread on Result until
            // every result arrives. A fault surfaces as an AggregateException.
            foreach (var result in Task.Run(() => disablePasswordEnforcement.SetInitialPasswordAsync(deviceConnectionArgs))
                                       .Result)
            {
                if (result.Success)
                {
                    // If the node was one of the root devices, update the AuthenticatedDeviceViewModel attributes
                    var deviceInList = devices.FirstOrDefault(d => d.IpAddress.Equals(result.NetworkAddress));
                    if (deviceInList is null)
                    {
                        continue;
                    }

                    Logger.InfoFormat("Setting the initial password succeeded for device {0}", result.NetworkAddress);
                    if (deviceInList.Authenticated != AuthenticationState.Authenticated)
                    {
                        deviceInList.Authenticated = AuthenticationState.Authenticated;
                    }

                    updatedDevices.Add(deviceInList);
                }
                else
                {
                    Logger.WarnFormat("Setting the initial password failed for device {0}", result.NetworkAddress);
                    // A single failure sets the error message, but the devices that succeeded are
                    // still updated.
                    isSuccess = false;
                }
            }

            this.GenericErrorMessage = isSuccess ? string.Empty : ResDevicePasswords.ErrorMessageSettingInitialPasswordFailed;

            // Camera models are supplied only for devices that were actually switched and matched.
            if (updatedDevices.Count > 0)
            {
                foreach (var device in updatedDevices)
                {
                    AuthenticatedDeviceViewModelHelper.SupplyCameraModelsFromDevice(device);
                }
            }
        }

        /// <summary>
        /// Resets the page before a reload. The wizard is told the page is invalid first, then the
        /// old entries are detached and cleared, so no stale callbacks reach the connector or the
        /// validation.
        /// </summary>
        public void Update(IMainModel mainModel)
        {
            this.OnValidated(false);

            if (this.MainModel == null)
            {
                this.MainModel = mainModel;
            }

            lock (((ICollection)this.DevicesToDisplay).SyncRoot)
            {
                this.DevicesToDisplay.ToList().ForEach(device =>
                {
                    device.OnAuthenticationChanged = null;
                    device.OnPasswordChanged = null;
                });
                this.DevicesToDisplay.Clear();
            }

            // Stops the connector's idle authentication while the lists are empty. This first
            // access creates the connector if it does not exist yet.
            this.DevicesConnector.ShutdownAuthenticationIdle();

            if (!String.IsNullOrEmpty(this.GenericErrorMessage))
            {
                this.GenericErrorMessage = string.Empty;
            }
            // The task is queued and not awaited, so this method returns before the task runs. It
            // does not call Update() itself.
            if (this.FillModelWithConfigurationDevicesTask != null)
            {
                ThreadPool.QueueUserWorkItem(
                    _ =>
                    {
                        this.FillModelWithConfigurationDevicesTask.Run();
                    });
            }
        }

        #region IDisposable Implementation
        /// <summary>
        /// Disposes the managed connector and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A repeat call does nothing, because the disposed flag is set after the first call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.devicesConnector?.Dispose();
                }

                // Indicate that the instance has been disposed.
                this.disposed = true;
            }
        }
        #endregion

        #region IPopUpDialogProvider
        /// <summary>
        /// Resets the dialog object through the helper before it is shown.
        /// </summary>
        public void ShowDialog(object parameter)
        {
            PopUpDialogHelper.TryReset(parameter);

            this.PopUpDialog = parameter;
        }

        /// <summary>
        /// Clearing PopUpDialog closes the dialog for the bound view.
        /// </summary>
        public void HideDialog()
        {
            this.PopUpDialog = null;
        }
        #endregion IPopUpDialogProvider

        #region PasswordSetStep
        /// <summary>
        /// Gets or sets a value indicating whether password should be enforced
        /// </summary>
        public bool EnforceDefaultPassword
        {
            // Reads and writes MainModel.SystemSettings once a model exists. Before that, a local
            // field is used, which starts as true.
            get { return MainModel != null ? this.MainModel.SystemSettings.EnforceDefaultPassword : this.forcePassword; }

            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.EnforceDefaultPassword,
                    (c) =>
                    {
                        if (MainModel != null)
                        {
                            this.MainModel.SystemSettings.EnforceDefaultPassword = c;
                        }
                        else
                        {
                            this.forcePassword = c;
                        }

                        // Turning enforcement off, and only that, shows WarningPopUp as a dialog.
                        if (!c)
                        {
                            this.ShowDialog(this.WarningPopUp);
                        }
                    });
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether password is checked and int the same time default device password is empty
        /// </summary>
        public bool EnforceCheckedAndDefaultPasswordEmpty
        {
            // For example, with enforcement on and DefaultPassword null or "", this gives true.
            get { return this.EnforceDefaultPassword && string.IsNullOrEmpty(this.DefaultPassword); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether password is masked
        /// </summary>
        public bool IsGlobalPasswordShown
        {
            get { return this.isGlobalPasswordShown; }

            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.IsGlobalPasswordShown,
                    (c) =>
                    {
                        this.isGlobalPasswordShown = c;
                        // Switching to a visible password clears the confirmation text. Hiding the
                        // password keeps the confirmation text as it is.
                        if (this.isGlobalPasswordShown)
                        {
                            this.ConfirmDefaultPassword = string.Empty;
                        }
                    });
            }
        }

        /// <summary>
        /// Gets or sets default device password
        /// </summary>
        public string DefaultPassword
        {
            // Uses the same routing as EnforceDefaultPassword: SystemSettings when MainModel is
            // set, otherwise the local defaultPassword field.
            get { return MainModel != null ? this.MainModel.SystemSettings.DevicesDefaultPassword : this.defaultPassword; }

            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.DefaultPassword,
                    (c) =>
                    {
                        if (MainModel != null)
                        {
                            this.MainModel.SystemSettings.DevicesDefaultPassword = c;
                        }
                        else
                        {
                            this.defaultPassword = c;
                        }
                    });
            }
        }

        /// <summary>
        /// Gets or sets value to confirm password
        /// </summary>
        public string ConfirmDefaultPassword
        {
            // Stored only locally, never in MainModel, and cleared whenever the global password
            // becomes visible.
            get { return this.confirmDefaultPassword; }

            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.ConfirmDefaultPassword,
                    (c) =>
                    {
                        this.confirmDefaultPassword = c;
                    });
            }
        }

        /// <summary>
        /// Gets or sets DummyObject that triggers the warning popup dialog
        /// </summary>
        public IResetAvailable WarningPopUp { get; set; }

        /// <summary>
        /// Gets the protocol rcpp.
        /// </summary>
        /// <value>The protocol rcpp.</value>
        private string ProtocolRcpp { get; } = "rcpp";

        /// <summary>
        /// Gets or sets an object that contains the data about result of ApplyChanges function
        /// </summary>
        public object ApplyChangesResult
        {
            get
            {
                return applyChangesResult;
            }
            set
            {
                this.PropertyChanged.SetPropertyValue(
                    value,
                    () => this.ApplyChangesResult,
                    (p) => this.applyChangesResult = p);
            }
        }

        #endregion

        private object applyChangesResult;
        private string defaultPassword;
        /// <summary>
        /// The global password starts visible, so the confirmation text starts unused.
        /// </summary>
        private bool isGlobalPasswordShown = true;
        private bool isPasswordsShown;
        /// <summary>
        /// The enforcement value used until MainModel is assigned.
        /// </summary>
        private bool forcePassword = true;
        private bool disposed;
        /// <summary>
        /// Starts empty, so Update(IMainModel) only reassigns it after a failure has set text.
        /// </summary>
        private string genericErrorMessage = string.Empty;
        private string confirmDefaultPassword = string.Empty;
        private object popUpDialog;
        private bool isDevicesToDisplayListEmpty;
        /// <summary>
        /// Stays null until DevicesConnector is first read. Dispose relies on this to skip disposal
        /// when no connector exists.
        /// </summary>
        private DevicePasswordsViewModelConnector devicesConnector;
    }
}
