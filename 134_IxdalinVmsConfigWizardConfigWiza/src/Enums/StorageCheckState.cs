namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums
{
    /// <summary>
    /// Defines a possible results of the PrepareStorageTask execution.
    /// </summary>
    public enum StorageCheckState
    {
        /// <summary>
        /// Task was executed successfully.
        /// </summary>
        ConnectionSucceeded,

        /// <summary>
        /// Device is configured as local storage, but is not ready for recording by VSDK API.
        /// </summary>
        LocalStorageIsNotReadyForRecording,

        /// <summary>
        /// Remote stated device is not ready for recording by VSDK API.
        /// </summary>
        RemoteStorageIsNotReadyForRecording,

        /// <summary>
        /// Local storage is present in configuration.
        /// </summary>
        LocalStoragePresent,

        /// <summary>
        /// Local storage is present in configuration and has invalid type.
        /// </summary>
        InvalidLocalStorageType,

        /// <summary>
        /// Failed to connect to local storage.
        /// </summary>
        LocalStorageConnectionFailure,

        /// <summary>
        /// Failed to connect to remote storage.
        /// </summary>
        RemoteStorageConnectionFailure,

        /// <summary>
        /// Local storage add operation has been restricted.
        /// </summary>
        LocalStorageAddRestricted,

        /// <summary>
        /// Unknown error occured.
        /// </summary>
        Error
    }
}
