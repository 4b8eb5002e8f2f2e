using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Represents a result of SetDevicesDefaultPasswordTask.
    /// </summary>
    public class SetDevicesDefaultPasswordTaskResult : EnumDrivenTaskResult<DevicesPasswordSetState>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetDevicesDefaultPasswordTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">Current task.</param>
        /// <param name="succeeded">If task succeeded for all devices.</param>
        /// <param name="devicesPasswordSetState">Set password operation state.</param>
        /// <param name="succeededCount">Count of successfully processed devices.</param>
        /// <param name="failedCount">Count of failed devices.</param>
        public SetDevicesDefaultPasswordTaskResult(
            ExecutableTask executableTask,
            bool succeeded,
            DevicesPasswordSetState devicesPasswordSetState,
            int succeededCount,
            int failedCount)
            : base(executableTask, succeeded, devicesPasswordSetState)
        {
            // The counts are stored as given; nothing here checks them against succeeded or the
            // state.
            SucceededCount = succeededCount;
            FailedCount = failedCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetDevicesDefaultPasswordTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">Current task.</param>
        /// <param name="succeeded">If task succeeded for all devices.</param>
        /// <param name="devicesPasswordSetState">Set password operation state.</param>
        public SetDevicesDefaultPasswordTaskResult(
            ExecutableTask executableTask,
            bool succeeded,
            DevicesPasswordSetState devicesPasswordSetState)
            : this(executableTask, succeeded, devicesPasswordSetState, 0, 0)
        {
        }

        /// <summary>
        /// Gets count of successfully processed devices.
        /// </summary>
        public int SucceededCount { get; private set; }

        /// <summary>
        /// Gets count of failed devices.
        /// </summary>
        public int FailedCount { get; private set; }
    }
}
