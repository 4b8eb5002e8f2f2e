using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// A wizard task: Run tells that it started and does its work, which ends by raising Done with its result.
    /// </summary>
    public abstract class ExecutableTask : IExecutableTask
    {
        public event EventHandler<TaskDoneEventArgs> Done;

        public event EventHandler<EventArgs> Started;

        public void Run()
        {
            Started?.Invoke(this, EventArgs.Empty);
            RunImpl();
        }

        public void Cancel()
        {
            CancelImpl();
        }

        protected abstract void RunImpl();

        protected virtual void CancelImpl()
        {
        }

        protected void RaiseDone(bool succeeded)
        {
            RaiseDone(new BaseTaskResult(this, succeeded));
        }

        protected void RaiseDone(BaseTaskResult taskResult)
        {
            Done?.Invoke(this, new TaskDoneEventArgs(taskResult));
        }
    }
}
