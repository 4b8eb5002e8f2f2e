namespace Ixdalin.Vms.Shared.PasswordComplexity
{
    /// <summary>
    /// Holds information of a password validation attempt.
    /// </summary>
    public sealed class PasswordComplexityCheckResult
    {
        /// <summary>
        /// Gets or sets the check state.
        /// </summary>
        public PasswordComplexityCheckState CheckState { get; set; }

        /// <summary>
        /// Gets or sets the error message on check failure (the rule text).
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
