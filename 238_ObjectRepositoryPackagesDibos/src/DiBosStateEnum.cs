namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// DiBos pool status
    /// </summary>
    public enum DibosStateEnum
    {
        /// <summary>
        /// Zero is the default before any count has been made.
        /// </summary>
        Unknown = 0,
        Ok,
        Warn,

        /// <summary>Warn as the device tree page names it (too many DiBos systems connected through DCOM).</summary>
        DcomDibosWarning = Warn
    }
}
