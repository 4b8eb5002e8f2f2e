using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using Ixdalin.Vms.Shared.PasswordComplexity;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    /// <summary>
    /// Factory class that creates view model object for user.
    /// </summary>
    public static class NewUserViewModelFactory
    {
        #region Public Methods

        /// <summary>
        /// This method creates view model object for user.
        /// </summary>
        /// <param name="userGroup">The selected user group view model object.</param>
        /// <param name="logOn">The login name.</param>
        /// <param name="fullName">The full name.</param>
        /// <param name="description">The description.</param>
        public static void CreateNewUserViewModel(object userGroup, string logOn, string fullName, string description,
            IPasswordComplexityValidator passwordComplexityValidator, ConfigWizardCentralServerProxyInfo configWizardCentralServerProxyInfo)
        {
            // Anything other than a group or a user is ignored silently; no user is created and no
            // exception is raised.
            if (!AddUserValidator.Validate(userGroup))
            {
                return;
            }
            // When a user is selected instead of a group, the new user goes into that user's own
            // group, so selecting any row in the tree still works.
            UserGroupViewModel userGroupViewModel = userGroup as UserGroupViewModel;
            if (userGroupViewModel == null)
            {
                UserViewModel userViewModel = userGroup as UserViewModel;
                if (userViewModel != null)
                {
                    userGroupViewModel = userViewModel.UserGroupViewModel;
                }
                else
                {
                    // Reached only if the user has no group reference is impossible here, since
                    // Validate already limited the types; this keeps the cast path total.
                    return;
                }
            }
            // The user is created in the underlying group first and then wrapped, so the view
            // model list mirrors the model; a throw here adds nothing to Users.
            var newIUser = userGroupViewModel.UserGroup.CreateUser(logOn, fullName, description);
            userGroupViewModel.Users.Add(new UserViewModel(newIUser, userGroupViewModel, passwordComplexityValidator, configWizardCentralServerProxyInfo));
        }

        #endregion Public Methods
    }
}
