/*
 * Drives the user accounts page: it builds one UserGroupRootViewModel from the configuration
 * context, tracks the selected tree item, hosts the add-user pop-up and reports whether the page
 * is valid. Initialize must run first, since it creates UserGroupRoots, which OnValidated and
 * ReloadConfiguration iterate. ReloadConfiguration rebuilds the tree and hooks password events, so
 * each password change re-runs validation and the logged-in user's new password is copied to the
 * proxy info. Validation fails whenever a user requires a complex password but has none.
 * Synchronize hands the first root back to the main model.
 */
using Ixdalin.Cctv.VideoApi;
using Ixdalin.Cctv.VideoApi.Utility.Runner;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.ViewModelSupport;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Shared.PasswordComplexity;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    public class UserAccountsViewModel : INotifyPropertyChanged, ISynchronizeModel, IPopUpDialogProvider,
        IConfigurationAware, IUpdateModel, IValidator
    {
        object selectedObject;
        bool isAddUserEnabled;
        object popUpDialog;
        bool isPasswordsShown;
        IConfigurationContext configurationContext;
        ConfigWizardCentralServerProxyInfo centralServerProxyInfo;
        IPasswordComplexityValidator passwordComplexityValidator;
        bool showErrorMessage;

        public event EventHandler<ObjectEventArgs> SelectedObjectPropertyChanged;

        /// <summary>
        /// Only the command is created here; the collection and dependencies wait for Initialize.
        /// </summary>
        public UserAccountsViewModel()
        {
            AddUserCommand = new DelegateCommand(p => OnAddUserCommand());
        }

        public void Initialize(IConfigurationContext configurationContextParameter,
            ConfigWizardCentralServerProxyInfo centralServerProxyInfoParameter, IPasswordComplexityValidator passwordComplexityValidatorParameter)
        {
            configurationContext = configurationContextParameter;
            centralServerProxyInfo = centralServerProxyInfoParameter;
            passwordComplexityValidator = passwordComplexityValidatorParameter;
            UserGroupRoots = new ObservableCollection<UserGroupRootViewModel>();
            // With the collection still empty no user can fail, so the page starts valid and
            // ShowErrorMessage is false.
            OnValidated();
        }

        public ObservableCollection<UserGroupRootViewModel> UserGroupRoots { get; private set; }

        public object SelectedObject
        {
            get { return selectedObject; }
            set { PropertyChanged.SetPropertyValue(value, () => SelectedObject, SelectedObjectSetter); }
        }

        public bool IsAddUserEnabled
        {
            get { return isAddUserEnabled; }
            set { PropertyChanged.SetPropertyValue(value, () => IsAddUserEnabled, c => { isAddUserEnabled = c; }); }
        }

        public bool IsPasswordsShown
        {
            get { return isPasswordsShown; }
            set
            {
                PropertyChanged.SetPropertyValue(value, () => IsPasswordsShown, c => { isPasswordsShown = c; });
            }
        }

        public DelegateCommand AddUserCommand { get; private set; }

        public object PopUpDialog
        {
            get { return popUpDialog; }
            set { PropertyChanged.SetPropertyValue(value, () => PopUpDialog, c => { popUpDialog = c; }); }
        }

        /// <summary>
        /// Set from outside; OnAddUserCommand shows whatever it holds.
        /// </summary>
        public IResetAvailable PopUpDialogInstance { get; set; }

        /// <summary>
        /// Order matters: the field is stored first so the validator and the reset see the new
        /// selection, and listeners are told last, after IsAddUserEnabled has been updated.
        /// </summary>
        void SelectedObjectSetter(object valueObject)
        {
            selectedObject = valueObject;
            IsAddUserEnabled = AddUserValidator.Validate(selectedObject);
            TryResetSelectedObject();

            OnSelectedObjectPropertyChanged(new ObjectEventArgs(selectedObject));
        }

        /// <summary>
        /// Only a selection that implements IResetAvailable is reset; any other selection,
        /// including null, is left untouched.
        /// </summary>
        void TryResetSelectedObject()
        {
            if (selectedObject is IResetAvailable)
            {
                (selectedObject as IResetAvailable).Reset();
            }
        }

        void OnSelectedObjectPropertyChanged(ObjectEventArgs e)
        {
            var handler = SelectedObjectPropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        void OnAddUserCommand()
        {
            ShowDialog(PopUpDialogInstance);
        }

        void OnUserPasswordChanged(object sender, ObjectEventArgs objectEventArgs)
        {
            OnValidated();
        }

        /// <summary>
        /// EventObject is cast to string, so the sender must supply the new password as a string.
        /// </summary>
        void OnLoggedInUserPasswordWasApplied(object sender, ObjectEventArgs objectEventArgs)
        {
            centralServerProxyInfo.NewPassword = (string)objectEventArgs.EventObject;
            OnValidated();
        }

        #region Implementation of ISynchronizeModel

        public void Synchronize(MainModel mainModel)
        {
            // Before Initialize there is nothing to copy, so the main model is left unchanged.
            if (UserGroupRoots == null)
            {
                return;
            }

            // First() needs at least one root, which ReloadConfiguration adds.
            mainModel.UserGroupRoot = UserGroupRoots.First().UserGroupRoot;
            OnValidated();
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Implementation of IPopUpDialogProvider

        public void ShowDialog(object parameter)
        {
            // The parameter is reset before it becomes the visible dialog.
            PopUpDialogHelper.TryReset(parameter);
            PopUpDialog = parameter;
        }

        public void HideDialog()
        {
            PopUpDialog = null;
            // The tree is rebuilt from the configuration context after the dialog closes, then
            // validated.
            ReloadConfiguration();
            OnValidated();
        }

        #endregion

        #region Implementation of IConfigurationAware

        public void ReloadConfiguration()
        {
            UserGroupRoots.Clear();
            // Clear drops the earlier view models, and the event hooks below are attached to the
            // fresh ones.
            var userGroupRootViewModel = UserGroupRootViewModelFactory.CreateUserGroupRootViewModel(configurationContext.UserAccessManagement.UserGroupRoot, passwordComplexityValidator, centralServerProxyInfo);
            UserGroupRoots.Add(userGroupRootViewModel);
            if (UserGroupRoots.Count > 0)
            {
                // Selects the first group, or null if the root has none. This goes through
                // SelectedObjectSetter, so the selection is reset and announced.
                SelectedObject = UserGroupRoots.First().UserGroups.FirstOrDefault();
            }

            foreach (var userGroup in userGroupRootViewModel.UserGroups)
            {
                foreach (var user in userGroup.Users)
                {
                    user.NewPasswordWasApplied += OnUserPasswordChanged;
                    user.UseComplexPasswordChanged += OnUserPasswordChanged;
                }

                // Logon names are compared case-insensitively, so 'Admin' matches a credential
                // user name of 'admin'. The matching user gets a second handler on top of
                // OnUserPasswordChanged.
                var vmUser =
                    userGroup.Users.FirstOrDefault(
                        user =>
                            string.Equals(user.User.LogonName, centralServerProxyInfo.Credentials.UserName,
                                StringComparison.OrdinalIgnoreCase));
                if (vmUser != null)
                {
                    vmUser.NewPasswordWasApplied += OnLoggedInUserPasswordWasApplied;
                }
            }

            OnValidated();
        }

        #endregion

        #region Implementation of IUpdateModel

        public void Update(IMainModel mainModel)
        {
            TryResetSelectedObject();
            OnValidated();
        }

        #endregion

        #region Implementation of IValidator

        public bool IsValid { get; private set; }

        public event EventHandler<DoneEventArgs> Validated;

        /// <summary>
        /// IsValid is set before subscribers run, so they read the new value.
        /// </summary>
        public void OnValidated(DoneEventArgs e)
        {
            IsValid = e.Succeeded;
            Validated?.Invoke(this, e);
        }

        public void OnValidated(bool succeeded)
        {
            OnValidated(new DoneEventArgs(succeeded));
        }

        public void OnValidated()
        {
            var hasErrors = false;

            foreach (var userGroupRoot in UserGroupRoots)
            {
                foreach (var userGroup in userGroupRoot.UserGroups)
                {
                    foreach (var user in userGroup.Users)
                    {
                        // Example: a user with UseComplexPassword true and an empty password sets
                        // hasErrors, so ShowErrorMessage becomes true and IsValid false. Users
                        // without the complex flag never count.
                        if (user.UseComplexPassword && user.IsPasswordEmpty)
                        {
                            hasErrors = true;
                        }
                    }
                }
            }

            ShowErrorMessage = hasErrors;
            OnValidated(!hasErrors);
        }

        #endregion

        public bool ShowErrorMessage
        {
            get { return showErrorMessage; }
            set
            {
                PropertyChanged.SetPropertyValue(value, () => ShowErrorMessage, p => { showErrorMessage = p; });
            }
        }
    }
}
