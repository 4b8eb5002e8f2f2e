/*
 * Runs a report as a menu command: the report data is generated on a background task, a modal
 * progress dialog is shown only if generation takes longer than one second, and the result then
 * opens in a report window. The notifier is shared by the task, its continuation and the progress
 * form. It carries the cancellation token and is disposed when Execute returns.
 */
namespace Ixdalin.Vms.Config.Reporting.MenuCommands
{
    using System.Linq;
    using System.Threading.Tasks;

    using Ixdalin.HostApplication.Api;
    using Ixdalin.Vms.Config.Reporting.Display;

    internal class ConfigClientCommand : ICommand
    {
        private readonly ReportInfo reportInfo;
        private readonly ReportManager reportManager;

        public ConfigClientCommand(ReportInfo reportInfo, ReportManager reportManager)
        {
            this.reportInfo = reportInfo;
            this.reportManager = reportManager;
        }

        public void Execute()
        {
            using (var notifier = new ReportProgressNotifier(this.reportInfo.ReportName, Enumerable.Count(this.reportInfo.Generators)))
            {
                var task = new Task<System.Collections.Generic.IList<ReportData>>(() => this.reportManager.GenerateReports(this.reportInfo, notifier), notifier.CancellationToken);
                task.ContinueWith(t => notifier.StopProgressPending());
                task.Start();
                ((System.IAsyncResult)task).AsyncWaitHandle.WaitOne(1000);

                // The one-second wait above lets fast reports skip the dialog. Otherwise the form
                // is shown, and the continuation calls StopProgressPending on the same notifier
                // the form is given.
                if (!task.IsCompleted)
                {
                    var progressForm = new ReportingProgressBarForm(notifier);
                    progressForm.ShowDialog();
                }

                // A cancelled or faulted task gives null here, so no report window opens. Reading
                // Result on such a task would throw instead.
                var reportData = task.Status == TaskStatus.RanToCompletion ? task.Result : null;
                if (reportData != null)
                {
                    var reportsWindow = new DlgReport(this.reportInfo.ReportName, reportData);
                    reportsWindow.ShowDialog();
                }
            }
        }

        public string Name
        {
            get
            {
                return this.reportInfo.MenuCommand;
            }
        }
    }
}
