namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums
{
    /// <summary>
    /// Defines a possible results of the VrmRunningCheckTask execution.
    /// </summary>
    public enum VrmCheckState
    {
        /// <summary>
        /// Task was executed successfully.
        /// </summary>
        ConnectionSucceeded,

        /// <summary>
        /// Entered credentials are invalid.
        /// </summary>
        InvalidCredentials,

        /// <summary>
        /// Device has invalid version.
        /// </summary>
        InvalidVersion,

        /// <summary>
        /// Missing license.
        /// </summary>
        InvalidLicense,

        /// <summary>
        /// VRM data object could not be present in system object tree more than once.
        /// </summary>
        MoreThanOneVrmDataObject,

        /// <summary>
        /// Failed to connect to local VRM device.
        /// </summary>
        LocalVrmConnectionFailure,

        /// <summary>
        /// Failed to connect to local VRM device which is present in the configuration.
        /// </summary>
        PresentInConfigurationLocalVrmConnectionFailure,

        /// <summary>
        /// Failed to connect to remote VRM device.
        /// </summary>
        RemoteVrmConnectionFailure,

        /// <summary>
        /// Local VRM add operation has been restricted.
        /// </summary>
        LocalVrmAddRestricted,

        /// <summary>
        /// Secondary and/or failover VRM is present in configuration.
        /// </summary>
        SecondaryOrFailoverVrmArePresentInConfiguration,

        /// <summary>
        /// Several VRM pools are configured.
        /// </summary>
        MoreThanOnePoolConfigured,

        /// <summary>
        /// One VRM pool of unknown type is configured.
        /// </summary>
        OnePoolOfUnknownTypeConfigured,

        /// <summary>
        /// A VRM pool of failover type is configured.
        /// </summary>
        OnePoolOfFailoverTypeConfigured,

        /// <summary>
        /// Unknown error occured.
        /// </summary>
        Error
    }
}
