namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums
{
    /// <summary>
    /// Represents a result of set password operation.
    /// </summary>
    public enum DevicesPasswordSetState
    {
        /// <summary>
        /// Default password enforcing is turned off.
        /// </summary>
        DefaultPasswordEnforcingTurnedOff,

        /// <summary>
        /// Operation completed successfully for all devices.
        /// </summary>
        SuccessForAllDevices,

        /// <summary>
        /// Operation completed successfully for some of the devices.
        /// </summary>
        FailureForSomeDevices,

        /// <summary>
        /// Operation failed with error.
        /// </summary>
        Error
    }
}
