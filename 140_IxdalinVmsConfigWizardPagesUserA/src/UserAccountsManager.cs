using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using System;
using Ixdalin.Vms.Shared.PasswordComplexity;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    /// <summary>
    /// The UserAccounts Page Manager Class
    /// </summary>
    public class UserAccountsManager : IPageManager
    {
        #region Private Members
        /// <summary>
        /// All collaborators are injected once and only wired up in ManagePage, so the constructor
        /// has no side effects.
        /// </summary>
        private readonly IConfigurationContext configurationContext;
        private readonly UserAccountsViewModel userAccountsViewModel;
        private readonly AddNewUserViewModel addNewUserViewModel;
        private readonly ConfigWizardCentralServerProxyInfo centralServerProxyInfo;
        readonly IPasswordComplexityValidator passwordComplexityValidator;
        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the UserAccountsManager class
        /// </summary>
        /// <param name="userAccountsViewModel">The UserAccounts view model.</param>
        /// <param name="addNewUserViewModel">The add new user view model.</param>
        /// <param name="configurationContext">The configurationContext containing the devices.</param>
        /// <param name="centralServerProxyInfo">The parameter</param>
        public UserAccountsManager(UserAccountsViewModel userAccountsViewModel, AddNewUserViewModel addNewUserViewModel, IConfigurationContext configurationContext,
                                    ConfigWizardCentralServerProxyInfo centralServerProxyInfo, IPasswordComplexityValidator passwordComplexityValidator)
        {
            this.userAccountsViewModel = userAccountsViewModel;
            this.addNewUserViewModel = addNewUserViewModel;
            this.configurationContext = configurationContext;
            this.centralServerProxyInfo = centralServerProxyInfo;
            this.passwordComplexityValidator = passwordComplexityValidator;
        }

        #endregion Constructor

        #region Event Handlers

        /// <summary>
        /// Closes the Add new user dialog.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void OnUserAccountsViewModelHideDialog(object sender, EventArgs e)
        {
            userAccountsViewModel.HideDialog();
        }
        #endregion Event Handlers

        #region Public Methods
        /// <summary>
        /// Service method to manage the Page state.
        /// This method is invoked by the ConfigurationWizard Application.
        /// </summary>
        public void ManagePage()
        {
            // Initialize must run before ReloadConfiguration so the reload has the context, proxy
            // info and validator it needs to build user view models.
            userAccountsViewModel.Initialize(configurationContext, centralServerProxyInfo,
                                    passwordComplexityValidator);
            // Subscribing before the reload lets the add-user dialog see the selection that the
            // reload produces.
            userAccountsViewModel.SelectedObjectPropertyChanged += addNewUserViewModel.OnSelectedUserGroupChanged;
            userAccountsViewModel.ReloadConfiguration();
            // The dialog instance is assigned after the reload so it is bound to the freshly
            // loaded view model state.
            userAccountsViewModel.PopUpDialogInstance = addNewUserViewModel;
            // Cancel and confirm both just close the dialog; confirmed data is handled by other
            // subscribers of NewUserDataAvailable. Each call to ManagePage adds these handlers
            // again, so repeated calls close the dialog once per subscription.
            addNewUserViewModel.NewUserAddingCancel += OnUserAccountsViewModelHideDialog;
            addNewUserViewModel.NewUserDataAvailable += OnUserAccountsViewModelHideDialog;
        }
        #endregion Public Methods
    }
}
