namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums
{
    /// <summary>
    /// Defines license import state.
    /// </summary>
    public enum LicenseImportState
    {
        /// <summary>
        /// Unknown error.
        /// </summary>
        UnknownError,

        /// <summary>
        /// License path missing.
        /// </summary>
        LicensePathMissing,

        /// <summary>
        /// Failed to create a folder in common folders.
        /// </summary>
        FolderCreationFailed,

        /// <summary>
        /// Operation succeded.
        /// </summary>
        Succeeded
    }
}
