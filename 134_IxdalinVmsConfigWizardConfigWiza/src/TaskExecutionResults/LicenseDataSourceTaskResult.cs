using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Common.Licensing;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of license data source task execution.
    /// </summary>
    public class LicenseDataSourceTaskResult : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDataSourceTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="message">Error message.</param>
        /// <param name="licDataSource">The license ready wizard data source.</param>
        public LicenseDataSourceTaskResult(ExecutableTask executableTask, bool succeeded, string message, LicenseDataSource licDataSource)
            : base(executableTask, succeeded)
        {
            // A null message and a null data source are both stored unchanged; callers must not
            // assume either is set.
            ErrorMessage = message;
            LicenseDataSource = licDataSource;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDataSourceTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="message">Error message.</param>
        public LicenseDataSourceTaskResult(ExecutableTask executableTask, string message)
            : base(executableTask, false)
        {
            ErrorMessage = message;
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets the license ready wizard data source.
        /// </summary>
        public LicenseDataSource LicenseDataSource { get; }
    }
}
