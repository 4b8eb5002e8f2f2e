namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Represents a base result of an enum driven task.
    /// </summary>
    /// <typeparam name="TEnum">State enum type.</typeparam>
    public class EnumDrivenTaskResult<TEnum> : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumDrivenTaskResult{TEnum}"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        /// <param name="canceled">A value indicating whether the task is canceled or not.</param>
        /// <param name="taskState">State of the executed task.</param>
        public EnumDrivenTaskResult(ExecutableTask executableTask, bool succeeded, bool canceled, TEnum taskState)
            : base(executableTask, succeeded, canceled)
        {
            // TEnum has no enum constraint, so any type is accepted; callers rely on their own
            // enum for meaning.
            TaskState = taskState;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumDrivenTaskResult{TEnum}"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        /// <param name="taskState">State of the executed task.</param>
        public EnumDrivenTaskResult(ExecutableTask executableTask, bool succeeded, TEnum taskState)
            : this(executableTask, succeeded, false, taskState)
        {
        }

        /// <summary>
        /// Gets the state of executed task.
        /// </summary>
        public TEnum TaskState { get; private set; }
    }
}
