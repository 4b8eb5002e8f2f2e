namespace ObjectRepository.Packages.EventsAndAlarms {
    /// <summary>
    /// Recording time enumeration
    /// </summary>
    public enum RecordingTime : int {
        /// <summary>
        /// The special values sit at 0 and -1, so any other positive number can be an actual
        /// duration.
        /// </summary>
        Invalid = 0,
        UntilStateChange = -1
    }
}
