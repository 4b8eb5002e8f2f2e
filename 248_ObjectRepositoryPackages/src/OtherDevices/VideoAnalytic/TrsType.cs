namespace ObjectRepository.Packages.OtherDevices.VideoAnalytic
{
    /// <summary>
    /// TRS type
    /// </summary>
    public enum TrsType
    {
        /// <summary>
        /// Remote network tracker (Video metadata ± Tracking)
        /// </summary>
        CoreTrs = 0,
        /// <summary>
        /// Embedded network tracker (IVA ± Tracking)
        /// </summary>
        EdgeTrs = 1,
        /// <summary>
        /// The primary node of a TRS pair (the one that reports the connection state)
        /// </summary>
        Primary = 2
    }
}
