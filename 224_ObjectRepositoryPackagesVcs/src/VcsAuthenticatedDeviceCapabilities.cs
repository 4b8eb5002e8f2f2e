namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Possible authentication values returned by scanner.
    /// This has nothing to do with AuthenticationState (in DataObjects.cs),
    /// which is used to communicate between elements hosting devices.
    /// </summary>
    public enum VcsAuthenticatedDeviceCapabilities
    {
        /// <summary> Used for backwards compatibility to VCS 4.1. </summary>
        OldLegacy = 0,

        /// <summary> Have not yet learnt. </summary>
        Unknown = 1,

        /// <summary> Device not accessible. </summary>
        NotAvailable = 2,

        /// <summary> Device accessible. </summary>
        Available = 3,

        /// <summary> Device accessible, but could not determine resolutions. </summary>
        NoResolutions = 4
    }
}
