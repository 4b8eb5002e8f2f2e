namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of activation task execution.
    /// </summary>
    public class ActivationTaskResult : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="failedAfterActivation">A value indicating whether the error occured after activation was finished successfully.</param>
        public ActivationTaskResult(ExecutableTask executableTask, bool succeeded, bool failedAfterActivation)
            : base(executableTask, succeeded)
        {
            // Separates a failure after activation already completed from a failure of the
            // activation itself, so callers can tell whether activation is in place.
            FailedAfterActivation = failedAfterActivation;
        }

        /// <summary>
        /// Gets a value indicating whether the error occured after activation was finished successfully.
        /// </summary>
        public bool FailedAfterActivation
        {
            get;
        }
    }
}
