using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of license import task execution.
    /// </summary>
    public class LicenseImportTaskResult : EnumDrivenTaskResult<LicenseImportState>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseImportTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        /// <param name="taskState">State of the executed task.</param>
        public LicenseImportTaskResult(ExecutableTask executableTask, bool succeeded, LicenseImportState taskState)
            : base(executableTask, succeeded, taskState)
        {
        }
    }
}
