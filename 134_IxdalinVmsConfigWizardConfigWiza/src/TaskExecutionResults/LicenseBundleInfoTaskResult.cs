using System.Collections.Generic;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of loading a licence bundle info: the count of each package of the bundle, by type number.
    /// </summary>
    public class LicenseBundleInfoTaskResult : LicenseImportTaskResult
    {
        public LicenseBundleInfoTaskResult(ExecutableTask executableTask, bool succeeded, LicenseImportState taskState, IDictionary<string, long> bundleInfo)
            : base(executableTask, succeeded, taskState)
        {
            BundleInfo = bundleInfo;
        }

        public IDictionary<string, long> BundleInfo { get; private set; }
    }
}
