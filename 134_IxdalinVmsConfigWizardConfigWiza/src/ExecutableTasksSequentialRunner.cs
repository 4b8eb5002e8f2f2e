using System.Collections.Generic;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Runs its tasks one after the other, each once the one before it is done. A task that fails ends the run with
    /// that task's result; when all succeeded, the run is done with success.
    /// </summary>
    public class ExecutableTasksSequentialRunner : ExecutableTask
    {
        private readonly List<ExecutableTask> tasks;
        private int current;

        public ExecutableTasksSequentialRunner(IEnumerable<ExecutableTask> tasks)
        {
            this.tasks = new List<ExecutableTask>(tasks);
        }

        protected override void RunImpl()
        {
            current = 0;
            RunCurrent();
        }

        private void RunCurrent()
        {
            if (current >= tasks.Count)
            {
                RaiseDone(true);
                return;
            }

            tasks[current].Done += OnTaskDone;
            tasks[current].Run();
        }

        private void OnTaskDone(object sender, TaskDoneEventArgs e)
        {
            ((ExecutableTask)sender).Done -= OnTaskDone;
            if (e.TaskResult == null || !e.TaskResult.Succeeded)
            {
                RaiseDone(e.TaskResult ?? new TaskExecutionResults.BaseTaskResult(this, false));
                return;
            }

            current++;
            RunCurrent();
        }
    }
}
