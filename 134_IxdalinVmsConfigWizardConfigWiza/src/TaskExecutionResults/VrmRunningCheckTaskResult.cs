using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Represents a result of the VrmRunningCheckTask.
    /// </summary>
    public class VrmRunningCheckTaskResult : EnumDrivenTaskResult<VrmCheckState>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VrmRunningCheckTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="vrmCheckState">The state of <see cref="VrmRunningCheckTask"/> execution.</param>
        /// <param name="checkedVrmIpAddress">VRM IP address.</param>
        /// <param name="isLocalVrmChecked">Value indicating whether local VRM was checked.</param>
        public VrmRunningCheckTaskResult(
            ExecutableTask executableTask,
            bool succeeded,
            VrmCheckState vrmCheckState,
            string checkedVrmIpAddress,
            bool isLocalVrmChecked)
            : base(executableTask, succeeded, vrmCheckState)
        {
            // The IP address may be empty, which is the default on the shorter overload.
            CheckedVrmIpAddress = checkedVrmIpAddress;
            IsLocalVrmChecked = isLocalVrmChecked;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VrmRunningCheckTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="vrmCheckState">The state of <see cref="VrmRunningCheckTask"/> execution.</param>
        public VrmRunningCheckTaskResult(
            ExecutableTask executableTask,
            bool succeeded,
            VrmCheckState vrmCheckState)
            : this(executableTask, succeeded, vrmCheckState, string.Empty, false)
        {
        }

        /// <summary>
        /// Gets VRM IP address.
        /// </summary>
        public string CheckedVrmIpAddress { get; private set; }

        /// <summary>
        /// Gets a value indicating whether local VRM was checked.
        /// </summary>
        public bool IsLocalVrmChecked { get; private set; }
    }
}
