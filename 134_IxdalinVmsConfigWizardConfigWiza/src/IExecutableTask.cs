using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Represents task that could be executed.
    /// </summary>
    public interface IExecutableTask
    {
        /// <summary>
        /// Event fired when task is done.
        /// </summary>
        event EventHandler<TaskDoneEventArgs> Done;

        /// <summary>
        /// Event fired when task is started.
        /// </summary>
        event EventHandler<EventArgs> Started;

        /// <summary>
        /// Runs the task.
        /// </summary>
        void Run();
    }
}
