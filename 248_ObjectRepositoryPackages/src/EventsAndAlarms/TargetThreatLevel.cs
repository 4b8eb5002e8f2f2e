namespace ObjectRepository.Packages.EventsAndAlarms {
    /// <summary>
    /// The target threat level. Maps to the thread elevation level of the alarm level in SDK 2.0.
    /// </summary>
    public enum TargetThreatLevel {
        /// <summary>
        /// Reset the configured threat level.
        /// </summary>
        ResetThreatLevel = -1,

        /// <summary>
        /// Do not elevate the threat level.
        /// </summary>
        NoElevation = 0,

        /// <summary>
        /// Level 1.
        /// </summary>
        Level1 = 1,

        /// <summary>
        /// Level 2.
        /// </summary>
        Level2 = 2,

        /// <summary>
        /// Level 3.
        /// </summary>
        Level3 = 3,

        /// <summary>
        /// Level 4.
        /// </summary>
        Level4 = 4
    }
}
