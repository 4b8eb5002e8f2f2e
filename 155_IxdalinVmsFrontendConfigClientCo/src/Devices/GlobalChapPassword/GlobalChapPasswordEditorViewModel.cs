/*
 * Drives the dialog that pushes one new chap password to a list of devices and then saves or
 * discards the result. The constructor wraps the editor model's password in a
 * PasswordEditorViewModel and each device model in a DeviceDataViewModel, then wires five
 * commands. Apply snapshots the device rows into new DeviceDataModel objects and hands them to
 * IChapPasswordService, with SetPasswordStatus as the per-device callback and a fresh cancellation
 * token. Afterwards it marks rows that got no callback as canceled and re-sorts by status. The
 * isCross and isDevicePasswordIsChanged flags are shared between the apply path and the close
 * paths and decide whether closing saves or rolls back.
 */
namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.GlobalChapPassword
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Ixdalin.Frontend.Framework.Wpf;
    using Ixdalin.Infrastructure.ArgumentGuard;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.GlobalChapPassword;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Validator;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.GlobalChapPassword;
    using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.AddEdit;
    using Ixdalin.Vms.Frontend.ConfigClient.UiStrings;
    using log4net;

    /// <summary>
    /// ViewModel for 'Set global chap password' dialog.
    /// </summary>
    public class GlobalChapPasswordEditorViewModel : ModelWrapperViewModel<GlobalChapPasswordEditorModel>
    {
        /// <summary>
        /// Set only by the three-argument constructor. OnSave calls it to persist the editor model.
        /// </summary>
        private readonly IGlobalChapPasswordEditorModelProvider globalChapPasswordEditorModelProvider;
        /// <summary>
        /// Performs the apply and receives CancelExecution from both cancel paths.
        /// </summary>
        private readonly IChapPasswordService chapPasswordService;
        private readonly GlobalChapPasswordEditorModel passwordEditorModel;
        /// <summary>
        /// A new source is created on each apply. The previous one is canceled and disposed first.
        /// </summary>
        private CancellationTokenSource? cancellationTokenSource;
        private bool isApplyingPassword;
        private double progressValue;
        private string? progressValueText;
        private string? sortColumn;
        private double progressMinimum;
        private double progressMaximum;
        /// <summary>
        /// Written into SortColumn after an apply, matching the property the rows are ordered by.
        /// </summary>
        private const string StatusColumnName = "Status";
        /// <summary>
        /// Set by OnCancelCross so that the ApplyCommand continuation saves and closes once the
        /// canceled apply returns.
        /// </summary>
        private bool isCross;
        /// <summary>
        /// Becomes true when at least one device reported back during the last apply, whatever
        /// status it reported. It makes Cancel and the close button save rather than discard.
        /// </summary>
        private bool isDevicePasswordIsChanged;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalChapPasswordEditorViewModel"/> class.
        /// </summary>
        /// <param name="editorModelProvider">The editor model provider.</param>
        /// <param name="passwordValidator">The password validator.</param>
        /// <param name="chapPasswordService">The chap password service.</param>
        public GlobalChapPasswordEditorViewModel(
            IGlobalChapPasswordEditorModelProvider editorModelProvider,
            IChapPasswordValidator passwordValidator,
            IChapPasswordService chapPasswordService)
            : this(editorModelProvider?.Model!, passwordValidator)
        {
            // The model was already read through the null-conditional call above, so a null
            // provider produces a null model. The chained constructor's guard checks that model
            // before this line runs.
            ArgumentGuard.VerifyNullObject(editorModelProvider, nameof(editorModelProvider));
            ArgumentGuard.VerifyNullObject(chapPasswordService, nameof(chapPasswordService));

            this.globalChapPasswordEditorModelProvider = editorModelProvider;
            this.chapPasswordService = chapPasswordService;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalChapPasswordEditorViewModel"/> class.
        /// </summary>
        /// <param name="model">The editor model.</param>
        /// <param name="passwordValidator">The password validator.</param>
        public GlobalChapPasswordEditorViewModel(GlobalChapPasswordEditorModel model, IChapPasswordValidator passwordValidator)
            : base(model)
        {
            ArgumentGuard.VerifyNullObject(model, nameof(model));
            ArgumentGuard.VerifyNullObject(passwordValidator, nameof(passwordValidator));

            this.passwordEditorModel = model;
            // The password editor works on the same PasswordModel instance held by the editor
            // model.
            this.PasswordEditorViewModel = new PasswordEditorViewModel(model.PasswordModel, passwordValidator);
            this.PasswordEditorViewModel.PropertyChanged += (sender, args) =>
            {
                // Any change in the password editor may change the combined IsModified below, so
                // the notification is forwarded.
                this.RaisePropertyChanged(nameof(this.IsModified));
            };

            // Each row also receives the whole editor model, so its initial status can be compared
            // with the current password.
            this.DeviceDataViewModels = new ObservableCollection<DeviceDataViewModel>(
                model.DeviceDataModels.Select(deviceModel => new DeviceDataViewModel(deviceModel, model)));
            // For example, 5 devices give a maximum of 4. ProgressMinimum keeps its default of 0.
            this.ProgressMaximum = model.DeviceDataModels.Count - 1;

            this.ApplyCommand = new DelegateCommand(async () =>
            {
                // Awaited first so that a cancel-and-close requested during the apply is handled
                // only after the rows are final.
                await this.OnApplyAsync();
                if (this.isCross)
                {
                    this.OnSave();
                }
            }, this.OnCanApply);

            // Saving and closing are blocked while an apply is running.
            this.SaveCommand = new DelegateCommand(this.OnSave, () => !this.IsApplyingPassword);
            this.CrossCommand = new DelegateCommand(this.OnCross, () => !this.IsApplyingPassword);
            this.CancelCrossCommand = new DelegateCommand(this.OnCancelCross);
            this.CancelCommand = new DelegateCommand(this.OnCancel);

            this.CloseWindow = () =>
            {
                // Closing is refused while applying, so a running apply must be canceled first.
                if (!this.IsApplyingPassword && SystemCommands.CloseWindowCommand.CanExecute(null, null))
                {
                    SystemCommands.CloseWindowCommand.Execute(null, null);
                }
            };
        }

        /// <summary>
        /// Gets the editor password view model.
        /// </summary>
        /// <value>
        /// The editor password view model.
        /// </value>
        public PasswordEditorViewModel PasswordEditorViewModel
        {
            // Backed by the base class's view model storage rather than a field.
            get => this.GetViewModel<PasswordEditorViewModel>();

            // Assigning a new password editor also replaces the model's PasswordModel with the new
            // editor's model.
            set => this.SetViewModel(value, val => this.Model.PasswordModel = val.Model);
        }

        /// <summary>
        /// Gets the data for each device.
        /// </summary>
        /// <value>Devices chap passwords data.</value>
        public ObservableCollection<DeviceDataViewModel> DeviceDataViewModels { get; private set; }

        /// <summary>
        /// Gets a value indicating whether chap password is currently applying.
        /// </summary>
        /// <value><c>true</c> if chap password is currently applying; otherwise, <c>false</c>.</value>
        public bool IsApplyingPassword
        {
            get => this.isApplyingPassword;
            set
            {
                // The setter raises a notification on every assignment, even when the value is
                // unchanged.
                this.isApplyingPassword = value;
                this.RaisePropertyChanged(nameof(this.IsApplyingPassword));
            }
        }
        
        /// <summary>
        /// Gets the progress value.
        /// </summary>
        /// <value>
        /// The progress value.
        /// </value>
        public double ProgressValue
        {
            get => this.progressValue;
            set
            {
                this.progressValue = value;
                this.RaisePropertyChanged(nameof(this.ProgressValue));
            }
        }

        /// <summary>
        /// Gets the progress value text.
        /// </summary>
        /// <value>
        /// The progress value text.
        /// </value>
        public string? ProgressValueText
        {
            get => this.progressValueText;
            set
            {
                this.progressValueText = value;
                this.RaisePropertyChanged(nameof(this.ProgressValueText));
            }
        }

        /// <summary>
        /// Gets the progress minimum.
        /// </summary>
        /// <value>
        /// The progress minimum.
        /// </value>
        public double ProgressMinimum
        {
            get => this.progressMinimum;
            set
            {
                this.progressMinimum = value;
                this.RaisePropertyChanged(nameof(this.ProgressMinimum));
            }
        }

        /// <summary>
        /// Gets the progress maximum.
        /// </summary>
        /// <value>
        /// The progress maximum.
        /// </value>
        public double ProgressMaximum
        {
            get => this.progressMaximum;
            set
            {
                this.progressMaximum = value;
                this.RaisePropertyChanged(nameof(this.ProgressMaximum));
            }
        }

        /// <summary>
        /// Gets the sort column.
        /// </summary>
        /// <value>
        /// The sort column.
        /// </value>
        public string? SortColumn
        {
            get => this.sortColumn;
            set
            {
                this.sortColumn = value;
                this.RaisePropertyChanged(nameof(this.SortColumn));
            }
        }

        /// <summary>
        /// Gets or sets the close window implementation.
        /// </summary>
        /// <value>
        /// The close window.
        /// </value>
        internal Action CloseWindow { get; set; }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public DelegateCommand SaveCommand { get; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Gets the apply command.
        /// </summary>
        public DelegateCommand ApplyCommand { get; }

        /// <summary>
        /// Gets the cross command.
        /// </summary>
        /// <value>
        /// The cross command.
        /// </value>
        public DelegateCommand CrossCommand { get; }

        /// <summary>
        /// Gets the cancel cross command.
        /// </summary>
        /// <value>
        /// The cancel cross command.
        /// </value>
        public DelegateCommand CancelCrossCommand { get; }

        private void OnSave()
        {
            // Changes are accepted on all three layers before the provider persists the shared
            // editor model.
            this.AcceptChanges();
            this.PasswordEditorViewModel.AcceptChanges();
            foreach (var viewModel in this.DeviceDataViewModels)
            {
                viewModel.AcceptChanges();
            }

            this.globalChapPasswordEditorModelProvider.Save(this.passwordEditorModel);

            // The window closes only after Save returns.
            this.CloseWindow();
        }

        private void OnCancel()
        {
            if (this.IsApplyingPassword)
            {
                // Both the token and the service are canceled, because the service may not observe
                // the token alone. The dialog stays open until OnApplyAsync finishes.
                this.cancellationTokenSource?.Cancel();
                this.chapPasswordService.CancelExecution();

                return;
            }

            if (this.isDevicePasswordIsChanged)
            {
                // Devices may already hold the new password from an earlier apply, so the changes
                // are saved instead of being dropped.
                this.OnSave();
                return;
            }

            this.CloseWindow();
        }

        private void OnCross()
        {
            if (this.isDevicePasswordIsChanged)
            {
                this.OnSave();
                return;
            }

            // Nothing reached a device, so every layer is rolled back before closing.
            this.RejectChanges();
            this.PasswordEditorViewModel.RejectChanges();
            foreach (var viewModel in this.DeviceDataViewModels)
            {
                viewModel.RejectChanges();
            }

            this.CloseWindow();
        }

        private void OnCancelCross()
        {
            // The flag persists, so a later apply in the same dialog would also end with a save.
            this.isCross = true;
            this.cancellationTokenSource?.Cancel();
            this.chapPasswordService.CancelExecution();
        }

        private bool OnCanApply()
        {
            // Needs at least one device and no apply already running.
            return this.DeviceDataViewModels.Count > 0 && !this.IsApplyingPassword;
        }

        private async Task OnApplyAsync()
        {
            // The counter restarts at 0, and each callback then adds 1.
            this.SetProgress(0);

            this.IsApplyingPassword = true;
            // Any earlier token source is canceled before it is replaced.
            this.cancellationTokenSource?.Cancel();
            this.cancellationTokenSource?.Dispose();
            this.cancellationTokenSource = new CancellationTokenSource();

            var token = this.cancellationTokenSource.Token;

            // Every row starts as canceled. SetPasswordStatus clears the flag for each row the
            // service reports on, so rows left flagged afterwards were never processed.
            this.MarkItemsAsCanceled();

            try
            {
                // The rows are copied into new DeviceDataModel objects with the final argument set
                // to true, together with each row's current chap password. Results come back only
                // through SetPasswordStatus.
                await this.chapPasswordService.SetChapPasswordAsync(
                    this.PasswordEditorViewModel.Password,
                    this.DeviceDataViewModels.Select(viewModel => new DeviceDataModel(
                        viewModel.DeviceDisplayName,
                        viewModel.DeviceType,
                        viewModel.Protocol,
                        viewModel.NetworkAddress,
                        viewModel.UserName,
                        viewModel.Password,
                        viewModel.DeviceTypeValue,
                        viewModel.Model.DeviceDataObject,
                        viewModel.ChapPassword,
                        true)),
                    SetPasswordStatus,
                    token);
            }
            catch (OperationCanceledException)
            {
                // Only cancellation is caught, and processing continues so that partial results
                // are kept.
                Logger.Debug("SetChapPasswordAsync has been canceled.");
            }

            // Rows never reported on become Canceled. Any reported row sets
            // isDevicePasswordIsChanged.
            this.ProcessCanceledItems();

            this.SortColumn = StatusColumnName;
            // The collection is replaced rather than sorted in place, and the auto-property raises
            // no notification, so it is raised explicitly.
            this.DeviceDataViewModels =
                new ObservableCollection<DeviceDataViewModel>(
                    this.DeviceDataViewModels.OrderByDescending(viewModel => viewModel.Status));
            this.RaisePropertyChanged(nameof(this.DeviceDataViewModels));
            
            if (this.DeviceDataViewModels.Any(vm => vm.IsModified))
            {
                // Rows whose ChapPassword changed on success make the dialog count as modified.
                this.RaisePropertyChanged(nameof(this.IsModified));
            }

            // Cleared last, which re-enables Save, the close button and Apply.
            this.IsApplyingPassword = false;
        }
        
        /// <inheritdoc />
        public new bool IsModified => base.IsModified || this.DeviceDataViewModels.Any(vm => vm.IsModified) || this.PasswordEditorViewModel.IsModified;

        private void SetPasswordStatus(DeviceDataModel dataModel, ChapPasswordStatus status, string newChapPassword)
        {
            // Rows are matched by network address and protocol, not by reference, because the
            // service receives copies. Every row sharing both values gets the same result.
            foreach (var viewModel in this.DeviceDataViewModels
                .Where(viewModel => viewModel.NetworkAddress == dataModel.NetworkAddress && viewModel.Protocol == dataModel.Protocol))
            {
                viewModel.Status = status;
                viewModel.Comment = viewModel.GetCommentText(status, string.IsNullOrEmpty(newChapPassword));

                if (status == ChapPasswordStatus.Success)
                {
                    // The new password is stored only on success, and it goes through SetValue
                    // into the row's model.
                    viewModel.ChapPassword = newChapPassword;
                }

                viewModel.IsApplyingCanceled = false;
            }

            // Progress advances once per callback, however many rows matched. With 3 devices,
            // after the second callback the value is 2 and the text is formatted from (2, 3).
            this.SetProgress();
        }

        private void MarkItemsAsCanceled()
        {
            // Reset for each apply, so the flag only reflects the latest run.
            this.isDevicePasswordIsChanged = false;
            foreach (var viewModel in this.DeviceDataViewModels)
            {
                viewModel.IsApplyingCanceled = true;
            }
        }

        private void ProcessCanceledItems()
        {
            foreach (var viewModel in this.DeviceDataViewModels)
            {
                if (viewModel.IsApplyingCanceled)
                {
                    // Overrides any earlier status, including AlreadySet from construction.
                    viewModel.Status = ChapPasswordStatus.Canceled;
                    viewModel.Comment = CommonWpf.SetChapPasswordCanceled;
                }
                else
                {
                    this.isDevicePasswordIsChanged = true;
                }
            }
        }

        private void SetProgress(int? initValue = null)
        {
            if (initValue.HasValue)
            {
                // Used only to reset to 0 at the start of an apply.
                this.ProgressValue = initValue.Value;
            }
            else
            {
                this.ProgressValue += 1;
            }

            // The format receives the current count and the total number of device rows.
            this.ProgressValueText =
                string.Format(CommonWpf.ChapPasswordProgressValueTextFormat, this.ProgressValue, this.DeviceDataViewModels.Count);
        }

        /// <summary>
        /// Receives the debug message logged when an apply is canceled.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(GlobalChapPasswordEditorViewModel));
    }
}
