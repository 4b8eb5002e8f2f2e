using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Defines a result of the PrepareSystemTask.
    /// </summary>
    public class PrepareSystemTaskResult : EnumDrivenTaskResult<CheckState>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrepareSystemTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">Task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="prepareSystemState">The state of <see cref="PrepareSystemTask"/> execution.</param>
        public PrepareSystemTaskResult(
            ExecutableTask executableTask,
            bool succeeded,
            CheckState prepareSystemState)
            : base(executableTask, succeeded, prepareSystemState)
        {
        }
    }
}
