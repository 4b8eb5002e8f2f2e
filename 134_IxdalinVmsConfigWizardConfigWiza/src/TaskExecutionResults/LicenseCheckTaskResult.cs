using System.Collections.Generic;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of license check task execution.
    /// </summary>
    public class LicenseCheckTaskResult : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCheckTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        public LicenseCheckTaskResult(ExecutableTask executableTask, bool succeeded, IEnumerable<LicenseFeatureItem> licenseFeatures, IEnumerable<LicenseFeatureItem> missingLicenseFeatures)
            : base(executableTask, succeeded)
        {
            // Both sequences are stored as given, not copied, and either may be null.
            this.LicenseFeatures = licenseFeatures;
            this.MissingLicenseFeatures = missingLicenseFeatures;
        }

        /// <summary>
        /// Gets all configured license features.
        /// </summary>
        public IEnumerable<LicenseFeatureItem> LicenseFeatures { get; private set; }

        /// <summary>
        /// Gets missing license features.
        /// </summary>
        public IEnumerable<LicenseFeatureItem> MissingLicenseFeatures { get; private set; }
    }
}
