using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.ConfigClient.Scan.VrmStorageDiscovery.Interfaces;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.DeviceData;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults
{
    /// <summary>
    /// Represents a result of the PrepareStorageTask.
    /// </summary>
    public class PrepareStorageTaskResult : EnumDrivenTaskResult<StorageCheckState>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrepareStorageTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">Task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="storageCheckState">The state of <see cref="PrepareStorageTask"/> execution.</param>
        /// <param name="preparedStorage">The key-value pair of the processed device and prepared storage.</param>
        public PrepareStorageTaskResult(
            ExecutableTask executableTask,
            bool succeeded,
            StorageCheckState storageCheckState,
            KeyValuePair<IDevice, Storage> preparedStorage)
            : base(executableTask, succeeded, storageCheckState)
        {
            // On the shorter overload this is default(KeyValuePair), so Key and Value are both
            // null; check Key before using it.
            PreparedStorage = preparedStorage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrepareStorageTaskResult"/> class.
        /// </summary>
        /// <param name="executableTask">Task.</param>
        /// <param name="succeeded">A value indicating whether the task was succeeded.</param>
        /// <param name="storageCheckState">The state of <see cref="PrepareStorageTask"/> execution.</param>
        public PrepareStorageTaskResult(
            ExecutableTask executableTask,
            bool succeeded,
            StorageCheckState storageCheckState)
            : this(executableTask, succeeded, storageCheckState, default(KeyValuePair<IDevice, Storage>))
        {
        }

        /// <summary>
        /// Gets the key-value pair of the processed device and prepared storage.
        /// </summary>
        public KeyValuePair<IDevice, Storage> PreparedStorage { get; private set; }
    }
}
