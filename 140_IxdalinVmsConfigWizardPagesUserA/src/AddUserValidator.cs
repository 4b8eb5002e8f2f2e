namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    /// <summary>
    /// Validator class used to validate the view model object
    /// for adding User.
    /// </summary>
    public static class AddUserValidator
    {
        #region Public Method

        /// <summary>
        /// This method validates the type of the object to be added.
        /// </summary>
        /// <param name="objectToValidate">The view model object to be validated.</param>
        /// <returns>True if the view model object to be validated is of type UserGroupViewModel or UserViewModel,
        /// otherwise false.</returns>
        public static bool Validate(object objectToValidate)
        {
            // A null argument fails both type tests, so null yields false and callers can rely on
            // this to reject null before casting.
            return (objectToValidate is UserGroupViewModel) || (objectToValidate is UserViewModel);
        }

        #endregion Public Method
    }
}
