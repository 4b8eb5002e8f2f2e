using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Common.Licensing;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Result of license lock code task execution.
    /// </summary>
    public class LicenseLockCodeTaskResult : BaseTaskResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseLockCodeTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="message">Error message.</param>
        /// <param name="systemInformation">System information.</param>
        public LicenseLockCodeTaskResult(ExecutableTask executableTask, bool succeeded, string message, SystemInformation systemInformation)
            : base(executableTask, succeeded)
        {
            // A null message and a null system information object are both stored unchanged.
            ErrorMessage = message;
            SystemInformation = systemInformation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseLockCodeTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="message">Error message.</param>
        public LicenseLockCodeTaskResult(ExecutableTask executableTask, string message)
            : base(executableTask, false)
        {
            ErrorMessage = message;
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets the system information.
        /// </summary>
        public SystemInformation SystemInformation { get; }
    }
}
