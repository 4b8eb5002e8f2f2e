using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Represents a result of <see cref="ChangingDeviceIpTask"/> execution.
    /// </summary>
    public class ChangingDeviceIpTaskResult : EnumDrivenTaskResult<ChangeIpAddressState>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangingDeviceIpTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        /// <param name="canceled">A value indicating whether the task is canceled or not.</param>
        /// <param name="taskState">State of the executed task.</param>
        /// <param name="changedDevice">The device obtained as a result of existing DHCP device adoption.</param>
        public ChangingDeviceIpTaskResult(ExecutableTask executableTask, bool succeeded, bool canceled, ChangeIpAddressState taskState, ChangeIpDeviceModel changedDevice)
            : base(executableTask, succeeded, canceled, taskState)
        {
            // Null when no existing DHCP device was adopted; the overloads that take no device
            // pass null.
            ChangedDevice = changedDevice;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangingDeviceIpTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        /// <param name="taskState">State of the executed task.</param>
        public ChangingDeviceIpTaskResult(ExecutableTask executableTask, bool succeeded, ChangeIpAddressState taskState)
            : this(executableTask, succeeded, false, taskState, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangingDeviceIpTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">The task.</param>
        /// <param name="succeeded">A value indicating whether the task is succeeded or not.</param>
        /// <param name="taskState">State of the executed task.</param>
        /// <param name="changedDevice">The device obtained as a result of existing DHCP device adoption.</param>
        public ChangingDeviceIpTaskResult(ExecutableTask executableTask, bool succeeded, ChangeIpAddressState taskState, ChangeIpDeviceModel changedDevice)
            : this(executableTask, succeeded, false, taskState, changedDevice)
        {
        }

        /// <summary>
        /// Gets the device obtained as a result of existing DHCP device adoption.
        /// </summary>
        public ChangeIpDeviceModel ChangedDevice { get; private set; }
    }
}
