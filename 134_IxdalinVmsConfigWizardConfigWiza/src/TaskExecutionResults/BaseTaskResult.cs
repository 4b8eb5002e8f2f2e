using System;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Represents a base task result.
    /// </summary>
    public class BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        /// <param name="canceled">A value indicating whether the task is canceled or not.</param>
        public BaseTaskResult(ExecutableTask executableTask, bool succeeded, bool canceled)
        {
            // Results cannot exist without a task because TaskType is taken from it.
            if (executableTask == null)
            {
                throw new ArgumentNullException(nameof(executableTask));
            }

            // Records the runtime type name, so a subclassed task reports the derived name, not
            // ExecutableTask.
            TaskType = executableTask.GetType().FullName;
            Succeeded = succeeded;
            Canceled = canceled;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        public BaseTaskResult(ExecutableTask executableTask, bool succeeded)
            : this(executableTask, succeeded, false)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the task is succeeded or not.
        /// </summary>
        public bool Succeeded
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the task is canceled or not.
        /// </summary>
        public bool Canceled
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the full type name of the task.
        /// </summary>
        public string TaskType
        {
            get;
            private set;
        }
    }
}
