namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums
{
    /// <summary>
    /// Defines a configuration import states.
    /// </summary>
    public enum ConfigurationImportState
    {
        /// <summary>
        /// Stands for nothing.
        /// </summary>
        None = 0,

        /// <summary>
        /// Defines a state when import could not be done.
        /// </summary>
        ImportIsNotPossible = 1,

        /// <summary>
        /// Defines a state when invalid credentials were entered.
        /// </summary>
        InvalidCredentials = 2,

        /// <summary>
        /// Defines a state when license is missing.
        /// </summary>
        InvalidLicense = 3,

        /// <summary>
        /// Defines a state when file is invalid.
        /// </summary>
        InvalidFile = 4,

        /// <summary>
        /// Defines a state when import is succeded.
        /// </summary>
        Succeeded = 5,

        /// <summary>
        /// Defines a state when import is failed.
        /// </summary>
        Error = 6
    }
}
