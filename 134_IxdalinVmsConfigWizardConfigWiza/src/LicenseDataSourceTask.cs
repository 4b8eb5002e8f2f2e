using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Common.Licensing;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Finds where the system's licence data comes from. The licence controller (Ixdalin.Vms.Core) reads only the
    /// installed licence, so the source is License, which the licence summary page answers with the classical
    /// licence wizard.
    /// </summary>
    public class LicenseDataSourceTask : ExecutableTask
    {
        protected override void RunImpl()
        {
            RaiseDone(new LicenseDataSourceTaskResult(this, true, null, LicenseDataSource.License));
        }
    }
}
