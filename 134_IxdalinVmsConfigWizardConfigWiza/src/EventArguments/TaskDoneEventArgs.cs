using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments
{
    /// <summary>
    /// Event arguments for task done event.
    /// </summary>
    public class TaskDoneEventArgs : EventArgs
    {
        /// <summary>
        /// Gets BaseTaskResult.
        /// </summary>
        public BaseTaskResult TaskResult
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskDoneEventArgs" /> class.
        /// </summary>
        /// <param name="taskResult">BaseTaskResult.</param>
        public TaskDoneEventArgs(BaseTaskResult taskResult)
        {
            // A null result is stored unchanged; this constructor performs no check.
            TaskResult = taskResult;
        }
    }
}
