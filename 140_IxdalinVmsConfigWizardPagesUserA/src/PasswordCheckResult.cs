namespace Ixdalin.Vms.ConfigWizard.Pages.UserAccounts
{
    /// <summary>
    /// Holds information of a password validation attempt
    /// </summary>
    public sealed class PasswordCheckResult
    {
        #region Public Property

        /// <summary>
        /// Gets or sets the check state.
        /// </summary>
        public Ixdalin.Vms.Shared.PasswordComplexity.PasswordComplexityCheckState CheckState { get; set; }

        /// <summary>
        /// Gets or sets the error message on check faliure.
        /// </summary>
        public string ErrorMessage { get; set; }

        #endregion Public Property
    }
}
