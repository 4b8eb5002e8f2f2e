using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using Ixdalin.Vms.Shared.PasswordComplexity;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;

namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    /// <summary>
    /// Static Factory Class that creates instance of UserGroupRootViewModel
    /// </summary>
    public static class UserGroupRootViewModelFactory
    {
        #region Public Methods

        /// <summary>
        /// Creates user group view model instance for user group of type UserGroup.
        /// </summary>
        /// <param name="userGroupRoot">IUserGroupBase</param>
        /// <param name="passwordComplexityValidator">Will be given to each created UserViewModel.</param>
        /// <param name="centralServerProxyInfoParameter">Central server proxy info will be given to each created UserViewModel.</param>
        /// <returns>UserGroup Root view model object.</returns>
        public static UserGroupRootViewModel CreateUserGroupRootViewModel(IUserGroupRoot userGroupRoot,
            IPasswordComplexityValidator passwordComplexityValidator, ConfigWizardCentralServerProxyInfo centralServerProxyInfoParameter)
        {
            // Starting at None means the first pass only takes groups whose type is None.
            var userGroupRootViewModel = new UserGroupRootViewModel(userGroupRoot) {UserGroupType = UserGroupType.None};

            // The predicate reads UserGroupType at each evaluation, so if GetUserGroups filters
            // lazily, the assignment below changes which later groups match.
            foreach (var userGroup in userGroupRoot.GetUserGroups(ug => ug.UserGroupType == userGroupRootViewModel.UserGroupType))
            {
                // Groups that are not IUserGroup are skipped entirely and do not update the root's
                // type.
                var userGroupAsUserGroup = userGroup as IUserGroup;
                if (userGroupAsUserGroup != null)
                {
                    var userGroupViewModel = new UserGroupViewModel(userGroupAsUserGroup);
                    foreach (var user in userGroupAsUserGroup.GetAllUser())
                    {
                        userGroupViewModel.Users.Add(new UserViewModel(user, userGroupViewModel, passwordComplexityValidator, 
                            centralServerProxyInfoParameter));
                    }

                    // The root ends up with the type of the last accepted group, or stays None if
                    // none was accepted.
                    userGroupRootViewModel.UserGroupType = userGroup.UserGroupType;
                    userGroupRootViewModel.UserGroups.Add(userGroupViewModel);
                }
            }

            return userGroupRootViewModel;
        }
        #endregion Public Methods
    }
}
