namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of prepare divar devices task execution.
    /// </summary>
    public class PrepareDivarDevicesTaskResult : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrepareDivarDevicesTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="warningMessage">Warning message.</param>
        public PrepareDivarDevicesTaskResult(ExecutableTask executableTask, bool succeeded, string errorMessage, string warningMessage)
            : base(executableTask, succeeded)
        {
            // Either message may be null; success can still carry a warning.
            ErrorMessage = errorMessage;
            WarningMessage = warningMessage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrepareDivarDevicesTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        public PrepareDivarDevicesTaskResult(ExecutableTask executableTask, bool succeeded)
            : this(executableTask, succeeded, null, null)
        {
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets the warning message.
        /// </summary>
        public string WarningMessage { get; private set; }
    }
}
