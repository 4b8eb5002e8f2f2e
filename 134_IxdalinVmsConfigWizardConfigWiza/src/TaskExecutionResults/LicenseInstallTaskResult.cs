namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of license installation task execution.
    /// </summary>
    public class LicenseInstallTaskResult : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseInstallTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="message">Error message.</param>
        public LicenseInstallTaskResult(ExecutableTask executableTask, bool succeeded, string message)
            : base(executableTask, succeeded)
        {
            // The message is stored even when succeeded is true; it is not cleared on success.
            ErrorMessage = message;
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; private set; }
    }
}
