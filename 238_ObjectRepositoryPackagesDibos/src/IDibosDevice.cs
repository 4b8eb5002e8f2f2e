namespace ObjectRepository.Packages.Dibos
{
    /// <summary>
    /// Support DiBos pool status check
    /// </summary>
    public interface IDibosDevice
    {
        /// <summary>
        /// Report the DiBos pool status
        /// </summary>
        DibosStateEnum DibosState { get; }
    }
}
